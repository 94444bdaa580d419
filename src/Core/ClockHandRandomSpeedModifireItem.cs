namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// Opponent's good that gives the player's clock hand a random speed; no shop name of its own.
  /// </summary>
  public class ClockHandRandomSpeedModifireItem : ModifireItem<JudgmentClockHandRandomSpeedModifire>
  {
    public ClockHandRandomSpeedModifireItem() : base(ItemType.add_clock_hand_random_speed_modifire, null, true, level => new JudgmentClockHandRandomSpeedModifire())
    {
    }
  }
}
