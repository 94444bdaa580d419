using UnityEngine;

namespace RallaLia.DiceBreaker.Encounter
{
    /// <summary>
    /// The attack is chosen per turn with even odds between the two.
    /// </summary>
    public class MadScientistBehaviour : OpponentBehaviour
    {
        public OpponentAttack StandardAttack;
        public OpponentAttack SpecialAttack;

        public override void PrepareAttack()
        {
            Attack = UnityEngine.Random.value > 0.5f ? StandardAttack : SpecialAttack;
        }

        protected override void InitializeAttack()
        {
            // Either attack slot may be empty. An empty slot is skipped, but PrepareAttack can
            // still pick it.
            if (StandardAttack)
                StandardAttack.Initialize(this);

            if (SpecialAttack)
                SpecialAttack.Initialize(this);
        }
    }
}
