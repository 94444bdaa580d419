/*
 * Forwards its context unchanged to BattleRobottoScreen as soon as it is navigated to, without
 * calling the base method, so it starts no uncover of its own.
 */
using UnityEngine;

 
  namespace RallaLia.DiceBreaker.Screens
{ 

    public class RewardVideoAdScreen : GameScreen
    { 
        public override bool AddMeToNavigationHistory { get { return false; } }

        public override void OnNavigateTo(object context)
        {
            ShowRobottoScreen(context);
        }

        private static void ShowRobottoScreen(object context)
        {
           ScreensManager.Instance.NavigateTo(typeof(BattleRobottoScreen), context);
        }
    }
}
