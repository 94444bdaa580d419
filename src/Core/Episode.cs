namespace RallaLia.DiceBreaker.Core
{
  public class Episode
  {
    /// <summary>
    /// Also the localization key of the episode's name and the name of its cover sprite.
    /// </summary>
    public string Id;
    public Battle[] Battles;
    /// <summary>
    /// The level the episode belongs to, set when the balance data loads.
    /// </summary>
    public DificultyLevel Dificulty;
  }
}
