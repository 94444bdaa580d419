namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// Opponent's good that narrows the player's clock sections; no shop name of its own.
  /// </summary>
  public class DecreaseHitSectionsItem : ModifireItem<DecreaseHitSectionsModifire>
  {
    public DecreaseHitSectionsItem() : base(ItemType.add_decrease_hit_sections, null, true, level => new DecreaseHitSectionsModifire())
    {
    }
  }
}
