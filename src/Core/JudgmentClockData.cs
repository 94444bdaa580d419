using System;

namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// One judgment clock test: its sections, the hand's speed (turns per second) and path, and the
  /// result the clock writes back (attack: 1 or -1, defence: the share of sections hit).
  /// </summary>
  public class JudgmentClockData
  {
    public enum TestType
    {
      Undefined,
      Attack,
      Defens
    }

    public TestType Type;
    public HitSectionData[] Sections;
    public float Speed;
    /// <summary>
    /// Maps the hand's progress (0 to 1) to degrees; null means one even turn.
    /// </summary>
    public Func<float, float> CalculatePosition;
    public bool HasModifires;
    public float Result;
    public bool TestDone;


    /// <summary>
    /// Spreads the sections around the clock in their array order, each at a random place in its
    /// own share of the turn, so they never overlap while each is narrower than half a share and
    /// the first one never sits right under the starting hand.
    /// </summary>
    public void RandomizeSectionsPositions()
    {
      float share = 360f / Sections.Length;
      for (int i = 0; i < Sections.Length; i++)
      {
        Sections[i].Position = share * (i + UnityEngine.Random.Range(0.25f, 0.75f));
      }
    }
  }
}
