/*
 * Builds the shop carousel. InitializeItems creates one slot per shop item from SlotPrefab,
 * parents it, and gives it an icon found by sprite name. Each Show rebuilds the visible set: items
 * available for the current player and opponent are activated, given a level sprite and added to
 * the base carousel's slot list. Unavailable items are deactivated, and selection returns to the
 * start. OnBuy forwards to the selected visible slot.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace RallaLia.DiceBreaker.Visual
{
    public class ShopItemsCarusel : BaseCarusel<Core.BattleShopItem, BattleShopItemSlot>
    {
        public Sprite[] LevelsSprites;
        public Sprite[] ShopItemsIconsSprites;

        private List<BattleShopItemSlot> _allItemsSlots = new List<BattleShopItemSlot>();
        public GameObject SlotPrefab;
        /// <summary>
        /// A fixed catalogue of nine items in carousel order, each initialized once in
        /// InitializeItems.
        /// </summary>
        private Core.BattleShopItem[] _shopItems = new Core.BattleShopItem[]
        {
            new Core.PotionItem(),
            new Core.ShieldItem(),
            new Core.SpecialAttackItem(),
            new Core.HarmonizerItem(),
            new Core.IncreaseAttackTimeItem(),
            new Core.IncreaseDamageItem(),
            new Core.IncreaseBonusChanceItem(),
            new Core.IncreaseCriticalDamageChanceItem(),
            new Core.IncreaseDefenseChanceItem()
        };

        public override bool StartAsDeactivated
        {
            get
            {
                return true;
            }
        }

        public override void InitializeItems()
        {
            for (int i = 0; i < _shopItems.Length; i++)
            {
                _shopItems[i].Initialize();
                var slot = Instantiate(SlotPrefab).GetComponent<BattleShopItemSlot>();
                slot.transform.SetParent(transform, false);
                slot.Item = _shopItems[i];
                // Icons are matched by exact sprite name against the item's ShopItemName, and no
                // match leaves the sprite null. The icon and its effect layer both get the same
                // sprite.
                slot.ItemIcon.sprite = GetItemIconByName(_shopItems[i].ShopItemName);
                slot.ItemIconEffect.sprite = GetItemIconByName(_shopItems[i].ShopItemName);
                _allItemsSlots.Add(slot);
            }
        }

        private Sprite GetItemIconByName(string name)
        {
            for (int i = 0; i < ShopItemsIconsSprites.Length; i++)
            {
                if (ShopItemsIconsSprites[i].name == name)
                {
                    return ShopItemsIconsSprites[i];
                }
            }
            return null;
        }

        public override void Show(Action callback = null)
        {
            InitializeAvailableItems();
            base.Show(callback);
        }

        private void InitializeAvailableItems()
        {
            // The inherited _itemsSlots holds only the visible slots. _allItemsSlots keeps every
            // slot so hidden ones can come back on a later Show.
            _itemsSlots.Clear();
            var battle = SingleSceneSingleton<BattleManager>.Instance;
            for (int i = 0; i < _allItemsSlots.Count; i++)
            {
                if (_allItemsSlots[i].Item.IsAvailable(battle.PlayerTurnData, battle.OpponentTurnData))
                {
                    _allItemsSlots[i].gameObject.SetActive(true);
                    // The item's level is cast to sbyte and used directly as an index, so
                    // LevelsSprites needs an entry for every level value.
                    _allItemsSlots[i].ItemSlotLevel.sprite = LevelsSprites[(sbyte)_allItemsSlots[i].Item.GetLevel(battle.PlayerTurnData)];
                    _itemsSlots.Add(_allItemsSlots[i]);
                }
                else
                {
                    _allItemsSlots[i].gameObject.SetActive(false);
                }
            }
            SelectItem(0f);
        }

        public void OnBuy()
        {
            // SelectedIndex counts within the visible slots, not the full list.
            _itemsSlots[SelectedIndex].OnBuy();
        }
    }
}
