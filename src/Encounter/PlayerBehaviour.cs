/*
 * A player avatar that subscribes to life-count messages on awake. When one arrives, it refreshes
 * its damage indicators from the player's turn data. The id of each subscription is kept so
 * OnDestroy can remove it again.
 */
using System.Collections.Generic;
using RallaLia.DiceBreaker.Persistence;
using UnityEngine;
using SimpleMessageSystem;

namespace RallaLia.DiceBreaker.Encounter
{
    public class PlayerBehaviour : AvatarBaseBehaviour
    {
        public GameObject SuperAttackEffectPrefab;

        /// <summary>
        /// Holds the ids returned by SMS.AddListner, which are needed to remove each listener
        /// later.
        /// </summary>
        protected List<uint> _listners = new List<uint>(10);

        protected override void InitializeOnAwake()
        {
            base.InitializeOnAwake();

            // Registration runs after the base awake setup.
            RegisterListners();
        }

        public void OnDestroy()
        {
            UnregisterListners();
        }

        private void UnregisterListners()
        {
            for (int i = 0; i < _listners.Count; i++)
            {
                SMS.RemoveListner(_listners[i]);
            }
        }

        protected void RegisterListners()
        {
            _listners.Add(SMS.AddListner(OnPlayerLifesChanged, MessageType.PlayerLifesNumberChanged));
        }

        private void OnPlayerLifesChanged(Message obj)
        {
            RefreshDamageIndicators(SingleSceneSingleton<BattleManager>.Instance.PlayerTurnData);
        }

    }
}
