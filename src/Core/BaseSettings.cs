namespace RallaLia.DiceBreaker.Core
{
  public class BaseSettings
  {
    public CharacterStatistics PlayerBaseStatistics;
    /// <summary>
    /// The experience each player level starts at; the first entry is 0.
    /// </summary>
    public long[] LevelsExperience;
    /// <summary>
    /// Life and damage added for every level above the first.
    /// </summary>
    public float LifePerLevel;
    public float DamagePerLevel;
  }
}
