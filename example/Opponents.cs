using RallaLia.DiceBreaker.Encounter;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The standard opponent's prefab, served at its Resources path: its behaviour with the attack
    /// and defence parts it finds on its own object; Filler gives it the hit target, the shield
    /// and the avatar, which shows its wear.
    /// </summary>
    public static class Opponents
    {
        public static void Register()
        {
            Bosses.Opponent("StandardOpponent", root =>
            {
                root.AddComponent<OpponentBehaviour>();
                root.AddComponent<OpponentAttack>();
                root.AddComponent<OpponentDefense>();
            });
        }
    }
}
