using System;

namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// A good of the in-battle shop, paid in diamonds. A side can buy the goods of the item types
  /// its dice carry, at the level of its best die of the type.
  /// </summary>
  public abstract class BattleShopItem
  {
    /// <summary>
    /// The stock limits of the goods that are kept in stock (potions, shields, ...).
    /// </summary>
    protected ShopItemData _data;

    public abstract string ShopItemName { get; }

    public abstract bool CanBuy(CharacterTurnData self, CharacterTurnData other);

    public abstract void OnBuy(CharacterTurnData self, CharacterTurnData other, Action callback);

    public abstract bool IsAvailable(CharacterTurnData self, CharacterTurnData other);

    public abstract ItemLevel GetLevel(CharacterTurnData characterTurnData);

    public abstract int GetPrice(CharacterTurnData self);


    /// <summary>
    /// Loads the shop data of the goods kept in stock; the others have none.
    /// </summary>
    public virtual void Initialize()
    {
    }


    /// <summary>
    /// How many of the good a side may hold, by the level of its die.
    /// </summary>
    public virtual int GetLimit(CharacterTurnData self)
    {
      return _data.Limits[(sbyte)GetLevel(self)];
    }


    /// <summary>
    /// Takes the price; called before the purchase is recorded, so it is the price shown.
    /// </summary>
    protected void DecrementDiamodsNumber(CharacterTurnData self)
    {
      self.Diamonds -= GetPrice(self);
    }
  }
}
