using UnityEngine;

namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// Shop entry that sells potions to a character who owns add_potion at any level. Buying charges
  /// diamonds, raises NumberOfPotions, records the purchase and runs the callback before
  /// broadcasting PotionsNumberChanged.
  /// </summary>
  public class PotionItem : BattleShopItem
  {
    public PotionItem()
    {

    }


    public override void OnBuy(CharacterTurnData self, CharacterTurnData other, System.Action callback)
    {
      DecrementDiamodsNumber(self);

      self.NumberOfPotions++;
      self.OnBuyItem(ItemType.add_potion);

      if (callback != null) callback.Invoke();
      // Runs after the callback returns, so listeners see the raised NumberOfPotions.
      SimpleMessageSystem.SMS.SendMessage(SimpleMessageSystem.MessageType.PotionsNumberChanged);
    }


    public override bool CanBuy(CharacterTurnData self, CharacterTurnData other)
    {
      // Needs an owned add_potion item, a potion count below GetLimit, and Diamonds at least equal
      // to the price.
      return self.GetLevelOfItemType(ItemType.add_potion) != ItemLevel.None &&
             this.GetLimit(self) > self.NumberOfPotions &&
             !(this.GetPrice(self) > self.Diamonds);
    }


    public override bool IsAvailable(CharacterTurnData self, CharacterTurnData other)
    {
      return self.GetLevelOfItemType(ItemType.add_potion) != ItemLevel.None;
    }


    public override void Initialize()
    {
      _data = GameManager.Instance.GetPotionShopItemData();
    }


    public override ItemLevel GetLevel(CharacterTurnData characterTurnData)
    {
      return characterTurnData.GetLevelOfItemType(ItemType.add_potion);
    }


    public override int GetPrice(CharacterTurnData self)
    {
      // Price is 1 plus the bought count of add_potion, so a count of 0 gives 1 and a count of 2
      // gives 3.
      return 1 + self.NumberOfBoughtItemsOfType(ItemType.add_potion);
    }


    public override string ShopItemName
    {
      get { return "item_potion"; }
    }
  }
}
