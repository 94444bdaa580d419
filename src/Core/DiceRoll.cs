namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// One die of a throw. The player marks a die for a redraw by giving it another DesiredValue,
  /// and the die then counts with that face.
  /// </summary>
  public class DiceRoll
  {
    public DiceValue Value;
    public DiceValue DesiredValue;
  }
}
