using UnityEngine;

namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// Shop entry that sells special attacks to a character who owns add_special_attack at any level.
  /// Buying charges diamonds, raises NumberOfSpecialAttacks, records the purchase and runs the
  /// callback before broadcasting SpecialAttacksNumberChanged.
  /// </summary>
  public class SpecialAttackItem : BattleShopItem
  {
    public SpecialAttackItem()
    {

    }


    public override void OnBuy(CharacterTurnData self, CharacterTurnData other, System.Action callback)
    {
      DecrementDiamodsNumber(self);

      self.NumberOfSpecialAttacks++;
      self.OnBuyItem(ItemType.add_special_attack);

      if (callback != null) callback.Invoke();
      // Runs after the callback returns, so listeners see the raised NumberOfSpecialAttacks.
      SimpleMessageSystem.SMS.SendMessage(SimpleMessageSystem.MessageType.SpecialAttacksNumberChanged);
    }


    public override bool CanBuy(CharacterTurnData self, CharacterTurnData other)
    {
      // Needs an owned add_special_attack item, a special-attack count below GetLimit, and
      // Diamonds at least equal to the price.
      return self.GetLevelOfItemType(ItemType.add_special_attack) != ItemLevel.None &&
             this.GetLimit(self) > self.NumberOfSpecialAttacks &&
             !(this.GetPrice(self) > self.Diamonds);
    }


    public override bool IsAvailable(CharacterTurnData self, CharacterTurnData other)
    {
      return self.GetLevelOfItemType(ItemType.add_special_attack) != ItemLevel.None;
    }


    public override void Initialize()
    {
      _data = GameManager.Instance.GetSpecialAttackShopItemData();
    }


    public override ItemLevel GetLevel(CharacterTurnData characterTurnData)
    {
      return characterTurnData.GetLevelOfItemType(ItemType.add_special_attack);
    }


    public override int GetPrice(CharacterTurnData self)
    {
      // Price is 1 plus the bought count of add_special_attack, so a count of 1 gives 2 and a
      // count of 4 gives 5.
      return 1 + self.NumberOfBoughtItemsOfType(ItemType.add_special_attack);
    }


    public override string ShopItemName
    {
      get { return "item_special_attack"; }
    }
  }
}
