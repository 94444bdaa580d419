/*
 * A wall that the player drags sideways to uncover what lies behind it. Each drag moves it by the
 * pointer's horizontal delta, scaled to the screen width. Each LateUpdate then does one of two
 * things: below the threshold it pulls the wall back toward the center, and past the threshold it
 * keeps pushing the wall outward at growing speed. Once the wall passes the disappear distance, it
 * slides back to the center at growing speed and ignores drags until it arrives. Crossing the
 * threshold outward or inward plays a swipe sound and fires the removed or returned callback.
 * Tuning values and the animator are set only in a deferred configuration step.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using RallaLia.DiceBreaker.Visual;

namespace RallaLia.DiceBreaker.Encounter
{
    public class LivingWall : MonoBehaviour, IDragHandler
    {
        public AudioClip CLIP_WALL_SWIPE;

        /// <summary>
        /// Animator parameter hashes: "Blend" receives the wall's signed offset and "HIT" is the
        /// hit trigger.
        /// </summary>
        private int BLEND_HASH = Animator.StringToHash("Blend");
        private int HIT_HASH = Animator.StringToHash("HIT");

        /// <summary>
        /// Defaults only; GetConfiguration replaces all five with difficulty values. _Dump is the
        /// pull toward center per second below _Treshold, _Acceleration adds to speed per second
        /// past it, and _DisapearTreshold ends the outward motion.
        /// </summary>
        public float _Dump = 10f;
        public float _Acceleration = 10f;
        public float _Treshold = 2.5f;
        public float _DisapearTreshold = 10f;
        public float _SwipeWidth = 30f;

        Animator _animator;

        /// <summary>
        /// Pixels per local unit, from Screen.width / _SwipeWidth. For example, 1080 / 30 = 36, so
        /// a 72-pixel drag moves the wall 2 units.
        /// </summary>
        float _normalizedSwipeWidth;
        /// <summary>
        /// Latest drag step in local units. It is never cleared, so it becomes the starting speed
        /// when the wall goes past the threshold.
        /// </summary>
        float _normalizedDelta;

        public Action OnProtectionReturnedCallback;
        public Action OnProtectionRemovedCallback;

        /// <summary>
        /// True from passing _DisapearTreshold until the wall reaches the center again.
        /// </summary>
        bool _returning = false;

        Vector3 _localPosition;
        /// <summary>
        /// Distance from center and side (-1 or 1); position is rebuilt as _direction * _absX.
        /// </summary>
        float _absX;
        float _speed;
        int _direction = 1;

        void Awake()
        {
            // Deferred because every value depends on the battle's Dificulty.
            SingleSceneSingleton<BattleManager>.Instance.InvokeAfterInitialization(GetConfiguration);
        }

        void GetConfiguration()
        {
            _Dump = Singleton<GameManager>.Instance.GetLivingWall_Dump(SingleSceneSingleton<BattleManager>.Instance.Dificulty);
            _Acceleration = Singleton<GameManager>.Instance.GetLivingWall_Acceleration(SingleSceneSingleton<BattleManager>.Instance.Dificulty);
            _Treshold = Singleton<GameManager>.Instance.GetLivingWall_Treshold(SingleSceneSingleton<BattleManager>.Instance.Dificulty);
            _DisapearTreshold = Singleton<GameManager>.Instance.GetLivingWall_DisapearTreshold(SingleSceneSingleton<BattleManager>.Instance.Dificulty);
            _SwipeWidth = Singleton<GameManager>.Instance.GetLivingWall_SwipeWidth(SingleSceneSingleton<BattleManager>.Instance.Dificulty);
            _animator = GetComponent<Animator>();
            // Computed after _SwipeWidth is overwritten, so the difficulty width applies.
            _normalizedSwipeWidth = Screen.width / _SwipeWidth;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (_returning) return;

            var position = transform.localPosition;
            _normalizedDelta = eventData.delta.x / _normalizedSwipeWidth;
            position.x += _normalizedDelta;
            transform.localPosition = position;
        }

        public void LateUpdate()
        {
            _localPosition = transform.localPosition;
            // A wall exactly at the center counts as the positive side.
            _direction = _localPosition.x < 0 ? -1 : 1;

            // The previous distance is kept so that threshold crossings fire once, on the frame
            // they happen, rather than on every frame beyond the threshold.
            var lastAbsX = _absX;
            _absX = Mathf.Abs(_localPosition.x);

            if (_returning)
            {
                ReturnWallUpdate();
            }
            else
            {
                RemoveWallUpdate();
            }

            // Outward crossing; with _Treshold 2.5, a move from 2.4 to 2.6 fires the removed
            // callback.
            if (lastAbsX < _Treshold && _Treshold <= _absX)
            {
                OnProtectionRemoved();
            }

            // Inward crossing; the return slide after _DisapearTreshold always passes through here
            // and fires the returned callback.
            if (lastAbsX > _Treshold && _Treshold >= _absX)
            {
                OnProtectionReturned();
            }
        }

        void OnProtectionReturned()
        {
            Singleton<SoundManager>.Instance.PlaySFX(CLIP_WALL_SWIPE);

            if (OnProtectionReturnedCallback != null)
                OnProtectionReturnedCallback();
        }

        void OnProtectionRemoved()
        {
            Singleton<SoundManager>.Instance.PlaySFX(CLIP_WALL_SWIPE);

            if (OnProtectionRemovedCallback != null)
                OnProtectionRemovedCallback();
        }

        private void ReturnWallUpdate()
        {
            // Speed starts at 0 when the return begins and grows by _Acceleration every second, so
            // the slide speeds up.
            if (_absX > 0)
            {
                _speed += _Acceleration * Time.deltaTime;
                _absX -= _speed * Time.deltaTime;
            }

            // Clamped at 0 so the wall stops at the center instead of crossing it, and drags are
            // accepted again.
            if (_absX <= 0)
            {
                _absX = 0;
                _returning = false;
            }

            _localPosition.x = _direction * _absX;
            transform.localPosition = _localPosition;
        }

        private void RemoveWallUpdate()
        {
            // Below the threshold, the wall is pulled in by _Dump * deltaTime per frame and
            // clamped at 0 so it never crosses to the other side.
            if (_absX < _Treshold)
            {
                _speed = _normalizedDelta;

                var dump = _Dump * Time.deltaTime;

                if (_absX > dump)
                {
                    _absX -= dump;
                }
                else
                {
                    _absX = 0;
                }
            }
            else
            {
                // Past the threshold, the wall moves on by itself and speeds up each frame.
                _speed += _Acceleration * Time.deltaTime;
                _absX += _speed * Time.deltaTime;
            }

            _localPosition.x = _direction * _absX;
            _animator.SetFloat(BLEND_HASH, _localPosition.x);
            transform.localPosition = _localPosition;

            // The blend is cleared and the return starts from zero speed.
            if (_absX > _DisapearTreshold)
            {
                _animator.SetFloat(BLEND_HASH, 0);
                _returning = true;
                _speed = 0;
            }
        }

        public void OnHit()
        {
            // Plays the hit animation only while the wall is within 0.1 units of the center.
            if (Mathf.Abs(transform.localPosition.x) < 0.1f)
                _animator.SetTrigger(HIT_HASH);
        }
    }
}
