namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// Makes the clock hand faster. The strength does not depend on the level.
  /// </summary>
  public class JudgmentClockHandSpeedModifire : Modifire, IJudgmentClockDataModifire
  {
    private const float SPEED_FACTOR = 1.5f;


    public JudgmentClockHandSpeedModifire() : base(ItemType.add_clock_hand_speed_modifire, DEFAULT_DURATION)
    {
    }


    public void ApplyOnJudgmentClockData(JudgmentClockData data)
    {
      data.Speed *= SPEED_FACTOR;
      data.HasModifires = true;
    }
  }
}
