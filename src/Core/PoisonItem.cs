/*
 * Shop entry that sells a poison effect to a character who owns enable_poisoning at any level.
 * Buying calls DecrementDiamodsNumber, records the purchase through OnBuyItem, then puts a
 * PoisonModifire on the opponent. No message is sent after the callback.
 */
using UnityEngine;

namespace RallaLia.DiceBreaker.Core
{
  public class PoisonItem : BattleShopItem
  {
    public PoisonItem()
    {

    }


    public override void OnBuy(CharacterTurnData self, CharacterTurnData other, System.Action callback)
    {
      DecrementDiamodsNumber(self);
      self.OnBuyItem(ItemType.enable_poisoning);
      // The modifier is built from the buyer's enable_poisoning level and tagged with whether the
      // buyer is the player.
      other.AddModifireAndApply(new PoisonModifire(GetLevel(self), self.IsPlayer));
      if (callback != null) callback.Invoke();
    }


    public override bool CanBuy(CharacterTurnData self, CharacterTurnData other)
    {
      // The purchase is refused while the opponent holds a harmonizer or poison modifier. A price
      // equal to Diamonds is still allowed, because only a greater price blocks it.
      return self.GetLevelOfItemType(ItemType.enable_poisoning) != ItemLevel.None &&
             !other.HasModifireOfType<HarmonizerModifire>() &&
              !other.HasModifireOfType<PoisonModifire>() &&
             !(this.GetPrice(self) > self.Diamonds);
    }


    public override bool IsAvailable(CharacterTurnData self, CharacterTurnData other)
    {
      return self.GetLevelOfItemType(ItemType.enable_poisoning) != ItemLevel.None;
    }


    public override void Initialize()
    {
      _data = GameManager.Instance.GetPoisonShopItemData();
    }


    public override ItemLevel GetLevel(CharacterTurnData characterTurnData)
    {
      return characterTurnData.GetLevelOfItemType(ItemType.enable_poisoning);
    }


    public override int GetPrice(CharacterTurnData self)
    {
      // Price is 1 plus the count from NumberOfBoughtItemsOfType, so a count of 2 gives a price of
      // 3.
      return 1 + self.NumberOfBoughtItemsOfType(ItemType.enable_poisoning);
    }


    public override string ShopItemName
    {
      get { return null; }
    }
  }
}
