namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// The context of the episode selection screen: the level whose episodes are shown.
  /// </summary>
  public class EpisodesContext
  {
    public DificultyLevel Dificulty;

    public EpisodesContext(DificultyLevel dificulty)
    {
      Dificulty = dificulty;
    }
  }
}
