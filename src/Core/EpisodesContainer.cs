namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// The state of all episodes of one level.
  /// </summary>
  public class EpisodesContainer
  {
    public bool IsAvailable;
    /// <summary>
    /// True when the next opponent is fought on this level.
    /// </summary>
    public bool IsNext;
    /// <summary>
    /// One entry per battle of the level: 1 when it is done, 0 otherwise.
    /// </summary>
    public float[] Progresses;
  }
}
