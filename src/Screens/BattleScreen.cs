using RallaLia.DiceBreaker.Core;

namespace RallaLia.DiceBreaker.Screens
{
    /// <summary>
    /// The screen of the battle scene: starts the battle of its BattleContext. It is left for the
    /// summary, so it is not kept in the history.
    /// </summary>
    public class BattleScreen : GameScreen
    {
        public override bool AddMeToNavigationHistory { get { return false; } }

        public override void OnNavigateTo(object context)
        {
            // The base uncover is not started: the battle's states uncover the screen themselves.
            SingleSceneSingleton<BattleManager>.Instance.StartBattle(context as BattleContext);
        }
    }
}
