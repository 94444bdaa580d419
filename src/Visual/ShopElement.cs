/*
 * Runs the in-battle shop panel using the battle manager's shopkeeper and item carousel. Selecting
 * an item makes the shopkeeper speak its localized description and fills the name and price
 * labels; deselecting clears them. Buy checks CanBuy before calling the item's OnBuy. Initialize
 * must run before use, because it fetches the carousel and shopkeeper and subscribes to selection
 * events. The back button and Escape only set IsDone, and nothing here hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace RallaLia.DiceBreaker.Visual
{
    public class ShopElement : VisualElement
    {
        /// <summary>
        /// Reset to false on every Show and set to true by the back button or Escape. It is not
        /// serialized.
        /// </summary>
        [NonSerialized]
        public bool IsDone;
        public Button BackButton;
        public Button BuyBatton;
        public Text ProductName;
        public Text ProductPrice;
        public float LabelFadeSpeed = 10f;

        private ShopKeeperController _shopKeeper;
        private ShopItemsCarusel _itemsCarusel;

        public override bool StartAsDeactivated
        {
            get
            {
                return true;
            }
        }

        public override void Initialize()
        {
            _shopKeeper = SingleSceneSingleton<BattleManager>.Instance.ShopKeeper;
            _itemsCarusel = SingleSceneSingleton<BattleManager>.Instance.ShopItems;
            _itemsCarusel.OnItemSelected += OnItemSelected;
            _itemsCarusel.OnItemDeselected += HideLabels;
        }

        private void OnItemSelected()
        {
            _shopKeeper.Say(LocalizationManager.GetLocalizedString("description_of_" + _itemsCarusel.SelectedItem.ShopItemName));
            RefreshLabels();
        }

        protected override void InitializeOnAwake()
        {
            // The buttons are wired at awake, separately from Initialize, which supplies the
            // carousel these handlers read.
            BackButton.onClick.AddListener(OnBackButtonClick);
            BuyBatton.onClick.AddListener(OnBuyButtonClick);
        }

        public override void Show(Action callback = null)
        {
            IsDone = false;
            RefreshLabels();
            base.Show(callback);
        }

        public void HideLabels()
        {
            ProductName.text = string.Empty;
            ProductPrice.text = string.Empty;
        }

        public void RefreshLabels()
        {
            // With no selection the labels keep their previous text.
            if (_itemsCarusel.SelectedItem == null)
            {
                return;
            }

            ProductName.text = LocalizationManager.GetLocalizedString(_itemsCarusel.SelectedItem.ShopItemName);
            // The price is computed from the player's turn data and followed by the localized
            // currency suffix.
            ProductPrice.text = _itemsCarusel.SelectedItem.GetPrice(SingleSceneSingleton<BattleManager>.Instance.PlayerTurnData) + LocalizationManager.GetLocalizedString("in_battle_currency");
        }

        private void OnBackButtonClick()
        {
            SoundManager.PlayButtonClick();
            IsDone = true;
        }

        public void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnBackButtonClick();
            }
        }

        private void OnBuyButtonClick()
        {
            if (_itemsCarusel.SelectedItem == null)
            {
                return;
            }

            var battle = SingleSceneSingleton<BattleManager>.Instance;
            if (_itemsCarusel.SelectedItem.CanBuy(battle.PlayerTurnData, battle.OpponentTurnData))
            {
                // The sound, the shopkeeper line, the carousel update and the label refresh all
                // run only in OnBuy's completion callback. This way the labels refresh after the
                // item's own buy handling.
                _itemsCarusel.SelectedItem.OnBuy(battle.PlayerTurnData, battle.OpponentTurnData, () =>
                {
                    SoundManager.PlayBuyItemSound();
                    // The shopkeeper's line key is built from its Id.
                    _shopKeeper.SayWithEmphasis(LocalizationManager.GetLocalizedString("shopkeeper_" + _shopKeeper.Id + "_on_buy"));
                    _itemsCarusel.OnBuy();
                    RefreshLabels();
                });
            }
            else
            {
                SoundManager.PlayCantBuyItemSound();
            }
        }
    }
}
