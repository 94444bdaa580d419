/*
 * Runs the box shop: a carousel picks among three box kinds, labels show the chosen box's
 * localized name and price, and a shopkeeper speaks descriptions and reactions. Navigating here
 * starts the intro music and wires the buy button and carousel events. One frame later it
 * refreshes the labels and plays the shopkeeper's intro line. Buying checks the player's cash
 * against the box price, then deducts it, adds the box, saves, and broadcasts a cash change. Box
 * kinds are matched by item-name strings in three separate switches, which must stay in step.
 */
using System.Collections;
using System.Collections.Generic;
using RallaLia.DiceBreaker.Core;
using RallaLia.DiceBreaker.Visual;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RallaLia.DiceBreaker.Screens
{
    public class ShopScreen : GameScreen
    {

        NavigationBar _navigationBar;
        public ShopKeeperController ShopKeeper;
        public Text ItemNameLabel;
        public Text ItemPriceLabel;
        public ItemsCarusel Carusel;
        public Button BuyBoxButton;
        public override bool AddMeToNavigationHistory
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Sets up the shared navigation bar for the shop so that only settings and back stay
        /// visible; nothing changes when no bar exists in the scene.
        /// </summary>
        public void Awake()
        {
            _navigationBar = FindObjectOfType<NavigationBar>();

            if (_navigationBar)
            {
                _navigationBar.ShowBoxesButton.gameObject.SetActive(false);
                _navigationBar.ShowFusionButton.gameObject.SetActive(false);
                _navigationBar.ShowPlayerProfileButton.gameObject.SetActive(false);
                _navigationBar.ShowSettingsButton.gameObject.SetActive(true);
                _navigationBar.ShowShopButton.gameObject.SetActive(false);
                _navigationBar.GoBackButton.gameObject.SetActive(true);

            }
        }

        public override void OnNavigateTo(object context)
        {
            base.OnNavigateTo(context);

            SoundManager.Instance.PlayMusic(MusicClips.INTRO);
            BuyBoxButton.onClick.AddListener(OnBoxBuy);
            Carusel.OnItemSelected += OnItemSelected;
            Carusel.OnItemDeselected += OnItemDeselected;

            StartCoroutine(OnNavigateToCoroutine());
        }

        System.Collections.IEnumerator OnNavigateToCoroutine()
        {
            // Waits one frame before reading the carousel's selection and speaking.
            yield return null;
            OnItemSelected();
            // The key is built from the shopkeeper's Id; for example, Id 3 gives
            // "shopkeeper_3_intro".
            ShopKeeper.Say(LocalizationManager.GetLocalizedString("shopkeeper_" + ShopKeeper.Id+"_intro"));
        }

        void OnItemDeselected()
        {
            // Used both on the carousel's deselect event and when OnItemSelected finds nothing
            // selected.
            ItemPriceLabel.text = string.Empty;
            ItemNameLabel.text = string.Empty;
        }

        /// <summary>
        /// Item names outside the three known boxes are ignored, so the buy button does nothing for
        /// them, nor with no item selected.
        /// </summary>
        void OnBoxBuy()
        {
            if (Carusel.SelectedItem == null)
            {
                return;
            }

            switch (Carusel.SelectedItem.ItemName)
            {
                case "small_box":
                    OnBoxBuy(DiceBoxSize.Small);
                    break;
                case "large_box":
                    OnBoxBuy(DiceBoxSize.Large);
                    break;
                case "mega_box":
                    OnBoxBuy(DiceBoxSize.Mega);
                    break;
            }
        }

        /// <summary>
        /// Called by the carousel event and directly after navigation; with no selection it clears
        /// the labels instead of speaking.
        /// </summary>
        void OnItemSelected()
        {
            if (Carusel.SelectedItem == null)
            {
                OnItemDeselected();
                return;
            }

            RefreshLabels();

            switch (Carusel.SelectedItem.ItemName)
            {
                case "small_box":
                    ShopKeeper.Say(LocalizationManager.GetLocalizedString("small_box_description"));
                    break;
                case "large_box":
                    ShopKeeper.Say(LocalizationManager.GetLocalizedString("large_box_description"));
                    break;
                case "mega_box":
                    ShopKeeper.Say(LocalizationManager.GetLocalizedString("mega_box_description"));
                    break;
                default:
                    break;
            }

        }

        void RefreshLabels()
        {
            // The item name itself is the localization key for the name label.
            ItemNameLabel.text = LocalizationManager.GetLocalizedString(Carusel.SelectedItem.ItemName);

            switch (Carusel.SelectedItem.ItemName)
            {
                case "small_box":
                    // The localized BOX_PRICE_FORMAT string receives the price as its single
                    // format argument.
                    ItemPriceLabel.text = string.Format(LocalizationManager.GetLocalizedString("BOX_PRICE_FORMAT"), GameManager.Instance.GetBoxPrice(DiceBoxSize.Small));
                    break;
                case "large_box":
                    ItemPriceLabel.text = string.Format(LocalizationManager.GetLocalizedString("BOX_PRICE_FORMAT"), GameManager.Instance.GetBoxPrice(DiceBoxSize.Large));
                    break;
                case "mega_box":
                    ItemPriceLabel.text = string.Format(LocalizationManager.GetLocalizedString("BOX_PRICE_FORMAT"), GameManager.Instance.GetBoxPrice(DiceBoxSize.Mega));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Takes the size resolved from the item name; a failed cash check only plays the can't-buy
        /// sound and changes nothing.
        /// </summary>
        void OnBoxBuy(DiceBoxSize size)
        {
            int price = GameManager.Instance.GetBoxPrice(size);

            // Equal cash is enough: with 100 cash and a price of 100, the purchase goes through
            // and leaves 0.
            if (GameManager.Instance.GetPlayer().Cash >= price)
            {
                Carusel.SelectedItem.OnBuy();

                GameManager.Instance.GetPlayer().Cash -= price;
                GameManager.Instance.GetPlayer().AddNewBox(size);
                SoundManager.PlayBuyItemSound();
                GameManager.Instance.SaveGame();
                // Announces the new cash to CashChanged listeners after the save.
                SimpleMessageSystem.SMS.SendMessage(SimpleMessageSystem.MessageType.CashChanged);
                ShopKeeper.SayWithEmphasis(LocalizationManager.GetLocalizedString("shopkeeper_" + ShopKeeper.Id + "_on_buy"));

                // The price is read again from GetBoxPrice, so the label shows whatever it returns
                // after this purchase.
                RefreshLabels();
            }
            else
            {
                SoundManager.PlayCantBuyItemSound();
            }
        }
    }
}
