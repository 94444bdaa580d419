using UnityEngine;

namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// Shop entry that sells shields to a character who owns add_shield at any level. Buying charges
  /// diamonds, raises NumberOfShields, records the purchase and runs the callback before
  /// broadcasting ShieldsNumberChanged.
  /// </summary>
  public class ShieldItem : BattleShopItem
  {
    public ShieldItem()
    {

    }


    public override void OnBuy(CharacterTurnData self, CharacterTurnData other, System.Action callback)
    {
      DecrementDiamodsNumber(self);

      self.NumberOfShields++;
      self.OnBuyItem(ItemType.add_shield);

      if (callback != null) callback.Invoke();
      // Runs after the callback returns, so listeners see the raised NumberOfShields.
      SimpleMessageSystem.SMS.SendMessage(SimpleMessageSystem.MessageType.ShieldsNumberChanged);
    }


    public override bool CanBuy(CharacterTurnData self, CharacterTurnData other)
    {
      // Needs an owned add_shield item, a shield count below GetLimit, and Diamonds at least equal
      // to the price.
      return self.GetLevelOfItemType(ItemType.add_shield) != ItemLevel.None &&
             this.GetLimit(self) > self.NumberOfShields &&
             !(this.GetPrice(self) > self.Diamonds);
    }


    public override bool IsAvailable(CharacterTurnData self, CharacterTurnData other)
    {
      return self.GetLevelOfItemType(ItemType.add_shield) != ItemLevel.None;
    }


    public override void Initialize()
    {
      _data = GameManager.Instance.GetShieldShopItemData();
    }


    public override ItemLevel GetLevel(CharacterTurnData characterTurnData)
    {
      return characterTurnData.GetLevelOfItemType(ItemType.add_shield);
    }


    public override int GetPrice(CharacterTurnData self)
    {
      // Price is 1 plus the bought count of add_shield, so a count of 0 gives 1 and a count of 3
      // gives 4.
      return 1 + self.NumberOfBoughtItemsOfType(ItemType.add_shield);
    }


    public override string ShopItemName
    {
      get { return "item_shield"; }
    }
  }
}
