namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// Keeps a new poison off its side for the rounds of its level; meanwhile the side can use no
  /// potion, shield or special attack.
  /// </summary>
  public class HarmonizerModifire : Modifire
  {
    public HarmonizerModifire(ItemLevel level) : base(ItemType.add_harmonizer, GameManager.Instance.GetHarmonizerModifireDuration(level))
    {
    }


    public override bool Blocks(Modifire modifire)
    {
      return modifire is PoisonModifire;
    }
  }
}
