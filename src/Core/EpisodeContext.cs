namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// The state of one episode.
  /// </summary>
  public class EpisodeContext
  {
    public Episode Episode;
    public bool IsAvailable;
    /// <summary>
    /// True when the next opponent is fought in this episode.
    /// </summary>
    public bool IsNext;
    /// <summary>
    /// One entry per battle: 1 when it is done, 0 otherwise.
    /// </summary>
    public float[] Progresses;
  }
}
