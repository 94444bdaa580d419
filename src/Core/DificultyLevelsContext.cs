namespace RallaLia.DiceBreaker.Core
{
  public class DificultyLevelsContext
  {
    /// <summary>
    /// One entry per level, index (byte)DificultyLevel.
    /// </summary>
    public EpisodesContainer[] EpisodesOnLevel;
  }
}
