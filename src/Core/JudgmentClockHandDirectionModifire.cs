using System;

namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// Turns the clock hand backwards, so it meets the sections in the reverse order.
  /// </summary>
  public class JudgmentClockHandDirectionModifire : Modifire, IJudgmentClockDataModifire
  {
    public JudgmentClockHandDirectionModifire() : base(ItemType.add_clock_hand_direction_modifire, DEFAULT_DURATION)
    {
    }


    public void ApplyOnJudgmentClockData(JudgmentClockData data)
    {
      Func<float, float> position = data.CalculatePosition ?? (p => p * 360f);
      data.CalculatePosition = p => 360f - position(p);
      // An attack test wants the sections hit in array order.
      Array.Reverse(data.Sections);
      data.HasModifires = true;
    }
  }
}
