namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// A modifier that changes the player's judgment clock tests while it lasts.
  /// </summary>
  public interface IJudgmentClockDataModifire
  {
    void ApplyOnJudgmentClockData(JudgmentClockData data);
  }
}
