namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// Takes a share of the poisoned side's life at each round end, and at once when bought:
  /// DAMAGE_PER_LEVEL of its full life per level of the poisoner's die (Lv1 2%, Lv6 12%). The
  /// damage is the same whoever applied it; isPlayer only says who did (the player, or the
  /// opponent).
  /// </summary>
  public class PoisonModifire : Modifire
  {
    private const float DAMAGE_PER_LEVEL = 0.02f;

    private float _damage;


    public PoisonModifire(ItemLevel level, bool isPlayer) : base(ItemType.enable_poisoning, DEFAULT_DURATION)
    {
      _damage = DAMAGE_PER_LEVEL * ((sbyte)level + 1);
    }


    public override void Apply(CharacterTurnData owner)
    {
      owner.Life -= owner.Statistics.Life * _damage;
    }
  }
}
