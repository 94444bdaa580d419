/*
 * Fades a shield in and out by driving the Animator's Visibility float each frame. Show activates
 * the object and raises the level toward 1 at Speed per second, and Hide lowers it. The object
 * deactivates itself once the level drops below 0. The level is read back from the Animator each
 * frame, so the Animator holds the actual value.
 */
using UnityEngine;

namespace RallaLia.DiceBreaker.Encounter
{
    [RequireComponent(typeof(Animator))]
    public class ShieldEffect : MonoBehaviour
    {
        /// <summary>
        /// Visibility change per second.
        /// </summary>
        public float Speed = 5.0f;

        private bool _visible = false;
        private Animator _animator;
        private static int VisibilityHash = Animator.StringToHash("Visibility");

        private float _visibilityLevel = 0.0f;

        public void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        public void Show()
        {
            _visible = true;
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            _visible = false;
        }

        public void Update()
        {
            _visibilityLevel = _animator.GetFloat(VisibilityHash);
            // Raising stops once the level reaches 1, but the last step can overshoot. For
            // example, 0.95 with Speed 5 and deltaTime 0.02 becomes 1.05.
            if (_visible && _visibilityLevel < 1)
            {
                _visibilityLevel += Time.deltaTime * Speed;
                _animator.SetFloat(VisibilityHash, _visibilityLevel);
            }
            else if (!_visible)
            {
                // The level keeps falling while hidden. Deactivation stops Update, so the level
                // rests just below 0 until Show is called again.
                _visibilityLevel -= Time.deltaTime * Speed;
                _animator.SetFloat(VisibilityHash, _visibilityLevel);
                if (_visibilityLevel < 0)
                {
                    gameObject.SetActive(false);
                }
            }
        }
    }
}
