namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// The face of a thrown die; the value indexes GameVariables.ValueRotations.
  /// </summary>
  public enum DiceValue
  {
    One,
    Two,
    Three,
    Four,
    Five,
    Six
  }
}
