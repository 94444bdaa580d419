namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// The value indexes the box prices and dice counts of the balance data.
  /// </summary>
  public enum DiceBoxSize
  {
    Small,
    Large,
    Mega
  }
}
