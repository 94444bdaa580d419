namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// Opponent's good that turns the player's clock hand backwards; no shop name of its own.
  /// </summary>
  public class ClockHandDirectionModifireItem : ModifireItem<JudgmentClockHandDirectionModifire>
  {
    public ClockHandDirectionModifireItem() : base(ItemType.add_clock_hand_direction_modifire, null, true, level => new JudgmentClockHandDirectionModifire())
    {
    }
  }
}
