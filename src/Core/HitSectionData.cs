using System;

namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// One section of the judgment clock: Position and Width in degrees, and a bonus strip of
  /// BonusPercentWidth of the width at its start or, with BonusAtEnd, at its end.
  /// </summary>
  [Serializable]
  public class HitSectionData : ICloneable
  {
    public float Position;
    public float Width;
    public float BonusPercentWidth;
    public bool BonusAtEnd;


    public object Clone()
    {
      return MemberwiseClone();
    }
  }
}
