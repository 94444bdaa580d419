namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// An effect on one side of the battle that lasts a number of rounds: bought in the battle shop
  /// or dealt by a poisoning hit.
  /// </summary>
  public abstract class Modifire
  {
    /// <summary>
    /// Rounds of the modifiers whose item text does not depend on the level.
    /// </summary>
    protected const int DEFAULT_DURATION = 2;

    /// <summary>
    /// Rounds left; each round end counts it down, and the modifier goes at zero.
    /// </summary>
    public int Duration;

    /// <summary>
    /// The item type the modifier comes from, sent with NotifyOnModifire.
    /// </summary>
    public readonly ItemType Type;


    protected Modifire(ItemType type, int duration)
    {
      Type = type;
      Duration = duration;
    }


    /// <summary>
    /// Changes the statistics of the side that carries the modifier.
    /// </summary>
    public virtual void ApplyOnStatistics(CharacterStatistics statistics)
    {
    }


    /// <summary>
    /// True for a modifier that this one keeps off its side.
    /// </summary>
    public virtual bool Blocks(Modifire modifire)
    {
      return false;
    }


    /// <summary>
    /// Its action of one round on the side that carries it (the poison's damage): at each round
    /// end, and at once when the modifier is added with AddModifireAndApply.
    /// </summary>
    public virtual void Apply(CharacterTurnData owner)
    {
    }


    public void OnTurnEnd(CharacterTurnData owner)
    {
      Apply(owner);
      Duration--;
    }
  }
}
