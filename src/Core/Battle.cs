namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// One battle of an episode. Status is the progress of the current game, set from the save.
  /// </summary>
  public class Battle
  {
    /// <summary>
    /// The same as OpponentId, as every battle has its own opponent.
    /// </summary>
    public string Id;
    public string OpponentId;
    public BattleStatus Status;
    /// <summary>
    /// A battle fought right after this one; beating this one also counts its opponent as beaten.
    /// </summary>
    public Battle ContinueWidth;
    public string BeforeCutsceneId;
    public string AfterCutsceneId;
  }
}
