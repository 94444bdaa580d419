/*
 * Shows the player's equipment bag, equipped items and stat labels. Each visit registers a message
 * listener that rewrites the stats whenever EquipmentItemsChanged is sent, and the listener is
 * removed when the screen is destroyed. Leaving the screen announces EquipmentItemsReorganized and
 * saves the game.
 */
using UnityEngine;
using UnityEngine.UI;

using SimpleMessageSystem;

using RallaLia.DiceBreaker.Core;
using RallaLia.DiceBreaker.Visual;

namespace RallaLia.DiceBreaker.Screens
{ 
    public class PlayerProfileScreen : GameScreen
    {
        private NavigationBar _navigationBar;
        /// <summary>
        /// Holds the id of the one registered listener, removed on destroy.
        /// </summary>
        private uint _listnerId;

        public EquipmentBag Bag;
        public EquipmentEquiped Equiped;
        public Text LevelLable;
        public Text ExperienceLable;
        public Text LifeLable;
        public Text DamageLable;
        public Text CriticalDamageChanceLable;
        public Text DefenseChanceLable;
        public Text AttackTimeLable;
        public Text PantsuChanceLable;

        public override bool AddMeToNavigationHistory { get { return false; } }

        /// <summary>
        /// Start, not Awake, adjusts the navigation bar here; it shows the boxes and fusion
        /// buttons, hides the profile, settings and shop buttons, and clears the profile
        /// notification.
        /// </summary>
        public void Start()
        {
            _navigationBar = FindObjectOfType<NavigationBar>();
            if (_navigationBar)
            {
                _navigationBar.ShowBoxesButton.gameObject.SetActive(true);
                _navigationBar.ShowFusionButton.gameObject.SetActive(true);

                _navigationBar.ShowPlayerProfileButton.gameObject.SetActive(false);
                _navigationBar.ShowSettingsButton.gameObject.SetActive(false);
                _navigationBar.ShowShopButton.gameObject.SetActive(false);

                _navigationBar.GoBackButton.gameObject.SetActive(true);

                _navigationBar.ShowPlayerProfileButtonNotification.SetActive(false);
            }
        }

        public void OnDestroy()
        {
            UnregisterListners();
        }

        private void UnregisterListners()
        {
            SMS.RemoveListner(_listnerId);
        }

        private void RegisterListners()
        { 
            // Registering happens on every OnNavigateTo, so the listener of an earlier visit goes
            // first.
            UnregisterListners();
            // The listener ignores the message content and only re-reads all stats.
            _listnerId = SMS.AddListner(
                (msg) => 
                {
                    RefreshPlayerStats();
                }, MessageType.EquipmentItemsChanged, false);
        }


        /// <summary>
        /// Every label is rewritten from GameManager's formatted strings; no values are computed
        /// here.
        /// </summary>
        private void RefreshPlayerStats()
        { 
            LevelLable.text = GameManager.Instance.GetPlayerLevelString();
            ExperienceLable.text = GameManager.Instance.GetPlayerExperienceString();
            LifeLable.text= GameManager.Instance.GetPlayerLifeString();
            DamageLable.text = GameManager.Instance.GetPlayerDamageString();
            CriticalDamageChanceLable.text = GameManager.Instance.GetPlayerCriticalDamageChanceString();
            DefenseChanceLable.text = GameManager.Instance.GetPlayerDefenseChanceString();
            AttackTimeLable.text = GameManager.Instance.GetPlayerAttackTimeString();
            PantsuChanceLable.text = GameManager.Instance.GetPlayerPantsuChanceString();
        }

        public override void OnNavigateTo(object context)
        {
            base.OnNavigateTo(context);
            SoundManager.Instance.PlayMusic(MusicClips.INTRO);

            // Order: listener first, then the two item lists, then one explicit refresh, so the
            // labels are filled even if no change message arrives.
            RegisterListners();
            Bag.InitializeItems();
            Equiped.InitializeItems();

            RefreshPlayerStats();
        }

        public override object OnNavigateFrom()
        {
            // Sends the reorganized message before saving, then returns null so no context is
            // carried back.
            SMS.SendMessage(MessageType.EquipmentItemsReorganized);
            GameManager.Instance.SaveGame();
            return null;
        }

        public void TEST_OnNavigateTo()
        {
            // OnNavigateTo only hands its context to the base, which does not read it either, so
            // null is accepted.
            OnNavigateTo(null);
        }
    }
}
