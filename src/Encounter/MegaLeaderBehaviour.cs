/*
 * Gives this opponent two attack components, each initialised with this behaviour, and picks one
 * at random before each attack.
 */
using RallaLia.DiceBreaker.Character;
using UnityEngine;

namespace RallaLia.DiceBreaker.Encounter
{
	public class MegaLeaderBehaviour : OpponentBehaviour
	{
		public OpponentAttack StandardAttack;

		public OpponentAttack SpecialAttack;

		public override void PrepareAttack()
		{
			// Random.value is at most 1, so the standard attack is chosen when it exceeds 0.5 and
			// the special attack otherwise, about half the time each.
			base.Attack = ((UnityEngine.Random.value > 0.5f) ? StandardAttack : SpecialAttack);
		}

		protected override void InitializeAttack()
		{
			if(StandardAttack)
			{
				StandardAttack.Initialize(this);
			}
			if(SpecialAttack)
			{
				SpecialAttack.Initialize(this);
			}
		}
	}
}
