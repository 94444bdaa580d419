/*
 * A pooled level-up effect. Cleanup resets its Animator by rebinding, and ReturnToPool hands the
 * instance back to the pool set in Pool.
 */
using UnityEngine;

namespace RallaLia.DiceBreaker.Visual
{
    public class LevelUpEffect : MonoBehaviour, PoolObjectInstance<LevelUpEffect>
    {
        #region Public Members

        public ObjectPool<LevelUpEffect> Pool
        {
            get;
            set;
        }

        #endregion

        #region Public Methods

        public void Cleanup()
        {
            GetComponent<Animator>().Rebind();
        }

        public void ReturnToPool()
        {
            Pool.ReturnInstance(this);
        }

        #endregion
    }
}
