using System;

namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// A shop good that puts a modifier on the buyer (a boost) or on the other side (a nuisance),
  /// at the level of the buyer's die. The target may carry one modifier of a kind at a time, so
  /// the good cannot be bought again while it lasts. The price grows by one with each purchase.
  /// </summary>
  public abstract class ModifireItem<T> : BattleShopItem where T : Modifire
  {
    private ItemType _type;
    private string _shopItemName;
    private bool _onOther;
    private Func<ItemLevel, T> _createModifire;


    /// <summary>
    /// A null shop name is for the goods only the opponent buys.
    /// </summary>
    protected ModifireItem(ItemType type, string shopItemName, bool onOther, Func<ItemLevel, T> createModifire)
    {
      _type = type;
      _shopItemName = shopItemName;
      _onOther = onOther;
      _createModifire = createModifire;
    }


    public override void OnBuy(CharacterTurnData self, CharacterTurnData other, Action callback)
    {
      DecrementDiamodsNumber(self);
      self.OnBuyItem(_type);
      T modifire = _createModifire(GetLevel(self));
      // Shopping is the buyer's whole round, so what it buys there first counts down at the end
      // of the round after it.
      if (self.Action == BattleAction.Shop) modifire.Duration++;
      (_onOther ? other : self).AddModifireAndApply(modifire);
      if (callback != null) callback.Invoke();
    }


    public override bool CanBuy(CharacterTurnData self, CharacterTurnData other)
    {
      return IsAvailable(self, other) &&
             !(_onOther ? other : self).HasModifireOfType<T>() &&
             !(GetPrice(self) > self.Diamonds);
    }


    public override bool IsAvailable(CharacterTurnData self, CharacterTurnData other)
    {
      return GetLevel(self) != ItemLevel.None;
    }


    public override ItemLevel GetLevel(CharacterTurnData characterTurnData)
    {
      return characterTurnData.GetLevelOfItemType(_type);
    }


    public override int GetPrice(CharacterTurnData self)
    {
      return 1 + self.NumberOfBoughtItemsOfType(_type);
    }


    public override string ShopItemName
    {
      get { return _shopItemName; }
    }
  }
}
