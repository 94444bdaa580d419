namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// The context of the battle screen: the battle to fight and its level.
  /// </summary>
  public class BattleContext
  {
    public Battle Battle;
    public DificultyLevel Dificulty;

    public BattleContext(Battle battle, DificultyLevel dificulty)
    {
      Battle = battle;
      Dificulty = dificulty;
    }
  }
}
