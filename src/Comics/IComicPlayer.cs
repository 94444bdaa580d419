namespace RallaLia.DiceBreaker.Comics
{
    /// <summary>
    /// A screen that plays a comic script (ComicScreen, TutorialScreen); the script's commands call
    /// these members.
    /// </summary>
    public interface IComicPlayer
    {
        void ShowNextFrame();

        void Say(string name, string message, int balloonType);

        void HideFrame();

        void ShakeAndProcessNextCommand(float value);

        void StartShakeAndProcessNextCommand(float value);

        void StopShakeAndProcessNextCommand();

        void FadeToPrimaryMusic();

        void FadeToSecondaryMusic();

        void ShowCredits();

        void Wait();

        void End();
    }
}
