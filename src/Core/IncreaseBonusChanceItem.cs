namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// Shop good that widens the bonus strips of the buyer's judgment clock for some rounds.
  /// </summary>
  public class IncreaseBonusChanceItem : ModifireItem<IncreaseBonusHitSectionsModifire>
  {
    public IncreaseBonusChanceItem() : base(ItemType.add_increase_bonus_chance, "item_increase_bonus_chance", false, level => new IncreaseBonusHitSectionsModifire(level))
    {
    }
  }
}
