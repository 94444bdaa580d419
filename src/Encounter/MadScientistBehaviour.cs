using UnityEngine;

namespace RallaLia.DiceBreaker.Encounter
{
    /// <summary>
    /// The attack is chosen per turn with even odds between the two, or is the one there is.
    /// </summary>
    public class MadScientistBehaviour : OpponentBehaviour
    {
        public OpponentAttack StandardAttack;
        public OpponentAttack SpecialAttack;

        public override void PrepareAttack()
        {
            Attack = UnityEngine.Random.value > 0.5f ? StandardAttack : SpecialAttack;
            if (!Attack)
                Attack = StandardAttack ? StandardAttack : SpecialAttack;
        }

        protected override void InitializeAttack()
        {
            // Either attack slot may be empty. An empty slot is skipped, and PrepareAttack then
            // picks the other.
            if (StandardAttack)
                StandardAttack.Initialize(this);

            if (SpecialAttack)
                SpecialAttack.Initialize(this);
        }
    }
}
