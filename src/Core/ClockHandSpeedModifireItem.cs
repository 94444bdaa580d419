namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// Opponent's good that makes the player's clock hand faster; no shop name of its own.
  /// </summary>
  public class ClockHandSpeedModifireItem : ModifireItem<JudgmentClockHandSpeedModifire>
  {
    public ClockHandSpeedModifireItem() : base(ItemType.add_clock_hand_speed_modifire, null, true, level => new JudgmentClockHandSpeedModifire())
    {
    }
  }
}
