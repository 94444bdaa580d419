using UnityEngine;

namespace RallaLia.DiceBreaker.Visual
{
    /// <summary>
    /// A slot of a carousel, holding one item. The carousel sets Position, the slot's offset from
    /// the centre counted in slots: 0 for the slot at the centre, -1 and 1 for its neighbours.
    /// </summary>
    public abstract class BaseCaruselItemSlot<TItem> : MonoBehaviour
    {
        private static readonly int BUY_HASH = Animator.StringToHash("Buy");

        private Animator _animator;

        public TItem Item { get; set; }

        public float Position { get; set; }

        public virtual void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        /// <summary>
        /// Shows the purchase of the slot's item with the "Buy" animation, when the slot has an
        /// Animator.
        /// </summary>
        public virtual void OnBuy()
        {
            if (_animator)
            {
                _animator.SetTrigger(BUY_HASH);
            }
        }
    }
}
