/*
 * Carries a tutorial's id and the callback to run after it.
 */
namespace RallaLia.DiceBreaker.Core
{
  public class TutorialContext
  {
    public string TutorialId;
    public System.Action AfterTutorialCallback;
  }
}
