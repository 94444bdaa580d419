/*
 * Scales each hit's damage to the player by AttackModifire.
 */
using System;

namespace RallaLia.DiceBreaker.Encounter
{
	public class TetrahedronAttack : OpponentAttack
	{
		[NonSerialized]
		public float AttackModifire = 1f;

		protected override void DecreasePlayerLife(ref float damage)
		{
			// With AttackModifire 1.5, a normal hit of 10 takes 15 life.
			damage *= AttackModifire;
			base.DecreasePlayerLife(ref damage);
		}
	}
}
