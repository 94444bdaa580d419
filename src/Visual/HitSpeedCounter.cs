using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RallaLia.DiceBreaker.Visual
{
    /// <summary>
    /// Shows how many hits landed during the last second.
    /// </summary>
    public class HitSpeedCounter : VisualElement
    {
        public Text Label;

        private Queue<float> _hitTimes = new Queue<float>(32);

        public override bool StartAsDeactivated
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Hits count while the counter is hidden too, since some attacks hide it.
        /// </summary>
        public void OnHit()
        {
            RemoveOldHits();
            _hitTimes.Enqueue(Time.time);
        }

        private void Update()
        {
            RemoveOldHits();
            Label.text = _hitTimes.Count.ToString();
        }

        private void RemoveOldHits()
        {
            while (_hitTimes.Count > 0 && _hitTimes.Peek() <= Time.time - 1f)
            {
                _hitTimes.Dequeue();
            }
        }
    }
}
