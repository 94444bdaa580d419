using UnityEngine;
using UnityEngine.SceneManagement;
using RallaLia.DiceBreaker.Core;
using RallaLia.DiceBreaker.Visual;

namespace RallaLia.DiceBreaker.Screens
{
    /// <summary>
    /// The battles of one episode, in order: a battle is open once the one before it is won, and
    /// the open one not yet won is marked as the next.
    /// </summary>
    public class BattleSelectionScreen : GameScreen
    {
        public GameObject BattleElementPrefab;
        public Transform BattlesContainer;

        private NavigationBar _navigationBar;
        private BattleSelectionScreenContext _context;

        public override bool AddMeToNavigationHistory { get { return true; } }

        public void Awake()
        {
            _navigationBar = FindObjectOfType<NavigationBar>();
            if (_navigationBar)
            {
                _navigationBar.ShowBoxesButton.gameObject.SetActive(false);
                _navigationBar.ShowFusionButton.gameObject.SetActive(false);

                _navigationBar.ShowPlayerProfileButton.gameObject.SetActive(true);
                _navigationBar.ShowSettingsButton.gameObject.SetActive(true);
                _navigationBar.ShowShopButton.gameObject.SetActive(true);

                _navigationBar.GoBackButton.gameObject.SetActive(true);
            }
        }

        public override void OnNavigateTo(object context)
        {
            base.OnNavigateTo(context);
            SoundManager.Instance.PlayMusic(MusicClips.INTRO);
            _context = context as BattleSelectionScreenContext;
            Core.Battle[] battles = _context.Episode.Battles;
            for (int i = 0; i < battles.Length; i++)
            {
                var element = Instantiate(BattleElementPrefab).GetComponent<BattleElement>();
                element.transform.SetParent(BattlesContainer, false);
                element.Battle = new BattleContext(battles[i], _context.Episode.Dificulty);
                element.OpponentNameLabel.text = LocalizationManager.GetLocalizedString(battles[i].OpponentId);
                bool available = i == 0 || GameManager.Instance.GetOpponentStatus(battles[i - 1].OpponentId);
                element.SetStatus(i, available, battles[i].Status);
                element.IsNextBattle = available && battles[i].Status != BattleStatus.Done;
            }
            // The first won battle brings a gift, once: its scene sets the flag and unloads itself.
            if (battles[0].Status == BattleStatus.Done && !GameManager.Instance.Variables.GetBool(GiftAfterFirstBattle.GIFT_NAME, false))
            {
                SceneManager.LoadScene(GiftAfterFirstBattle.GIFT_NAME, LoadSceneMode.Additive);
            }
        }

        public override object OnNavigateFrom()
        {
            // Returning the context lets navigation back rebuild the same episode.
            return _context;
        }
    }
}
