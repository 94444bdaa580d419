/*
 * Runs the timing test in which a hand sweeps around the clock and the player taps as it crosses
 * the hit sections. PerformTest stores the test data, prepares the sections through the required
 * ClockSections component and starts an attack or a defend coroutine. Each coroutine shows the
 * sections, advances the hand every frame until the sweep completes or a tap ends it, then hides
 * the sections and sets TestDone. OnPointerDown does the judging while _enabled is set: it places
 * a marker, tests the tap with the calibration delay taken off, and sets _breake on a miss. Bonus
 * hits grant diamonds and update saved counters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RallaLia.DiceBreaker.Core;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace RallaLia.DiceBreaker.Visual
{
    [RequireComponent(typeof(ClockSections))]
    public class JudgmentClock : VisualElement, IPointerDownHandler
    {
        public GameObject HandMarkerPrefab;

        public AudioClip CLIP_HIT;
        public AudioClip CLIP_BONUS_HIT;
        public AudioClip CLIP_MISS;

        private ObjectPool<ClockHandMarker> _markersPool;
        private JudgmentClockData _data;
        /// <summary>
        /// _enabled lets OnPointerDown act only while the hand is moving; _breake, set by a miss
        /// there, stops the sweep loops.
        /// </summary>
        private bool _enabled;
        private bool _breake;

        /// <summary>
        /// Seconds of input latency to compensate, copied from GameManager on each PerformTest, so
        /// OnPointerDown judges the hand where it was this long ago.
        /// </summary>
        [NonSerialized]
        public float CalibrationDelay;

        [Range(0.01f, 0.5f)]
        public float SectionsTransitionDuration = 0.2f;
        private ClockSections _sections;

        [SerializeField]
        private ClockHand _hand;
        /// <summary>
        /// Index of the next section the attack test expects, since attack sections must be hit in
        /// list order.
        /// </summary>
        private int _currentSection;
        /// <summary>
        /// Sweep progress: 0 at the start and 1 after a full turn. CalculatePosition maps it to the
        /// angle used for hit tests.
        /// </summary>
        private float _normalizedPosition;

        public JudgmentClock() : base() {}

        /// <summary>
        /// Maps sweep progress to degrees, so 0.25 gives 90 and 1.0 gives 360.
        /// </summary>
        public static float DefaultClockFunction(float normalizedPosition) 
        {
            return normalizedPosition * 360f;
        }

        public override bool StartAsDeactivated {
            get {
                return true;
            }
        }

        protected override void InitializeOnAwake () 
        {
            base.InitializeOnAwake();
            _sections = GetComponent<ClockSections>();
            _markersPool = new ObjectPool<ClockHandMarker>(HandMarkerPrefab, 10, null, transform);
        }

        public void PerformTest(JudgmentClockData data)
        {
            CalibrationDelay = GameManager.Instance.ClockHandCalibration;
            _data = data;
            // TestDone is set again by the test coroutine when it finishes. A Type other than
            // Attack or Defens prepares sections but starts no test, so TestDone stays false.
            _data.TestDone = false;

            if (_data.CalculatePosition == null) {
                _data.CalculatePosition = DefaultClockFunction;
            }

            _sections.PrepareSections(ref _data.Sections);
            if (_data.Type == JudgmentClockData.TestType.Attack) {
                StartCoroutine(PerformeAttackTest());
            }
            else if (_data.Type == JudgmentClockData.TestType.Defens) {
                StartCoroutine(PerformeDefensTest());
            }
        }

        private IEnumerator PerformeAttackTest()
        {
            yield return StartCoroutine(_sections.ShowSections(SectionsTransitionDuration));

            _hand.Position = 0f;
            _hand.Show();
            _enabled = true;
            _breake = false;
            _currentSection = 0;
            _normalizedPosition = 0f;
            // The sweep ends after one full turn or when a tap sets _breake; taps are handled in
            // OnPointerDown between frames.
            while (_normalizedPosition < 1.0f && !_breake)
            {
                IncrementAndUpdateHandPosition();
                yield return null;
            }

            _enabled = false;
            _hand.Hide();

            // Scoring is all-or-nothing: every section's Hit must be set, so Result is 1 or -1.
            // With no sections the loop leaves result true, giving 1.
            bool result = true;
            for (int i = 0; i < _sections.Sections.Count; i++) {
                result &= _sections.Sections[i].Hit;
            }
            _data.Result = result ? 1 : -1;
            if (result)
            {
                // This is the saved streak of successful attack tests, reset to 0 on any failure.
                // Each achievement is reported when the streak equals 5, 10 or 20 and the local
                // user is signed in; the report's outcome is ignored.
                int successesInARow = GameManager.Instance.Variables.GetInt("attack_tests_in_a_row", 0);
                GameManager.Instance.Variables.SetInt("attack_tests_in_a_row", ++successesInARow);
                if (successesInARow == 5 && UnityEngine.Social.localUser.authenticated)
                {
                    Social.ReportProgress("ACHIEVEMENT_ID_CRITICAL_HITTER_5", 100, (bool success) => {});
                }
                if (successesInARow == 10 && UnityEngine.Social.localUser.authenticated)
                {
                    Social.ReportProgress("ACHIEVEMENT_ID_CRITICAL_HITTER_10", 100, (bool success) => {});
                }
                if (successesInARow == 20 && UnityEngine.Social.localUser.authenticated)
                {
                    Social.ReportProgress("ACHIEVEMENT_ID_CRITICAL_HITTER_20", 100, (bool success) => {});
                }
            }
            else
            {
                GameManager.Instance.Variables.SetInt("attack_tests_in_a_row", 0);
            }

            // The attack test marks itself done before the sections finish hiding, while the
            // defend test sets TestDone only after HideSections completes.
            _data.TestDone = true;
            yield return StartCoroutine(_sections.HideSections(SectionsTransitionDuration));
        }

        private IEnumerator PerformeDefensTest()
        {
            yield return StartCoroutine(_sections.ShowSections(SectionsTransitionDuration));

            _hand.Position = 0f;
            _hand.Show();
            _enabled = true;
            _breake = false;
            _normalizedPosition = 0f;
            while (_normalizedPosition < 1.0f && !_breake)
            {
                IncrementAndUpdateHandPosition();
                yield return null;
            }

            _enabled = false;
            _hand.Hide();

            yield return StartCoroutine(_sections.HideSections(SectionsTransitionDuration));
            _data.TestDone = true;
        }

        public void StartDemoMode()
        {
            // Demo data has an Undefined type, so taps place markers but judge nothing.
            _data = new JudgmentClockData { 
                HasModifires = false, 
                Sections = null, 
                Speed = GameManager.Instance.GetJudgmentClockHandDefaultSpeed(), 
                Type = JudgmentClockData.TestType.Undefined, 
                CalculatePosition = DefaultClockFunction
            };
            StartCoroutine(DemoMode());
        }

        private IEnumerator DemoMode()
        {
            yield return StartCoroutine(_sections.ShowSections(SectionsTransitionDuration));

            _hand.Position = 0f;
            _hand.Show();
            _enabled = true;
            _breake = false;
            _normalizedPosition = 0f;
            // The loop runs while _breake stays false, subtracting 1 whenever progress passes 1 so
            // the hand keeps circling; for example, 1.02 becomes 0.02.
            while (!_breake)
            {
                if (_normalizedPosition > 1.0f) {
                    _normalizedPosition -= 1f;
                }
                IncrementAndUpdateHandPosition();
                yield return null;
            }
        }

        /// <summary>
        /// Moves the hand to the judged position just long enough to copy its transform onto a
        /// pooled marker, then puts it back. The marker therefore shows where the tap was judged,
        /// not where the hand is drawn.
        /// </summary>
        private void PutMarker(float position)
        {
            var instance = _markersPool.GetInstance();
            var savedPosition = _hand.Position;
            _hand.Position = position;
            instance.transform.position = _hand.transform.position;
            instance.transform.rotation = _hand.transform.rotation;
            instance.gameObject.SetActive(true);
            _hand.Position = savedPosition;
        }

        private void OnBonusHit()
        {
            // Saved count of bonus hits. Because the checks use greater-than, the achievements are
            // reported again on every bonus hit once the count passes 100 or 1000.
            int pantsuNumber = GameManager.Instance.Variables.GetInt("bonus_hits", 0);
            GameManager.Instance.Variables.SetInt("bonus_hits", ++pantsuNumber);
            if (pantsuNumber > 100 && UnityEngine.Social.localUser.authenticated) {
                Social.ReportProgress("ACHIEVEMENT_ID_BONUS_READER", 100, (bool success) => {});
            }
            if (pantsuNumber > 1000 && UnityEngine.Social.localUser.authenticated) {
                Social.ReportProgress("ACHIEVEMENT_ID_BONUS_FAN", 100, (bool success) => {});
            }

            BattleManager.Instance.Summary.LogPlayerGetPantsu();
            // Adds the bonus diamonds to the player's turn data; the DiamondsNumberChanged message
            // lets PlayerStatusBar refresh its label.
            BattleManager.Instance.PlayerTurnData.Diamonds += GameManager.Instance.GetJudgmentClockBonus();
            BattleFxManager.Instance.EmitInBattleCurrency();
            SimpleMessageSystem.SMS.SendMessage(SimpleMessageSystem.MessageType.DiamondsNumberChanged);
        }

        private void IncrementAndUpdateHandPosition()
        {
            // The hand shows the position from before this frame's advance. For example, Speed 0.5
            // with 0.02 s frames adds 0.01 per frame, so one turn takes about 2 s.
            _hand.Position = _data.CalculatePosition(_normalizedPosition);
            _normalizedPosition += _data.Speed * Time.deltaTime;
        }

        public void OnPointerDown (PointerEventData eventData)
        {
            if (!_enabled) {
                return;
            }

            // Judges the hand as it was CalibrationDelay seconds ago. With delay 0.1 and Speed
            // 0.5, progress moves back 0.05, which the default function turns into 18 degrees.
            float position = _data.CalculatePosition(_normalizedPosition - CalibrationDelay * _data.Speed);
            PutMarker(position);
            if (_data.Type == JudgmentClockData.TestType.Attack)
            {
                // Only the current section is tested, and only if it is not already hit. Any other
                // tap, including one after every section is hit, counts as a miss and ends the
                // sweep.
                if (_currentSection < _sections.Sections.Count && !_sections.Sections[_currentSection].Hit && _sections.Sections[_currentSection].TestForHit(position))
                {
                    BattleFxManager.Instance.ShowRandomHitLighting(_hand.LightingHitTarget.position);
                    if (_sections.Sections[_currentSection].TestForBonusHit(position))
                    {
                        OnBonusHit();
                        SoundManager.Instance.PlaySFX(CLIP_BONUS_HIT);
                    }
                    else
                    {
                        SoundManager.Instance.PlaySFX(CLIP_HIT);
                    }
                    _currentSection++;
                }
                else
                {
                    SoundManager.Instance.PlaySFX(CLIP_MISS);
                    _breake = true;
                }
            }
            else if (_data.Type == JudgmentClockData.TestType.Defens)
            {
                // Only a strike on an unhit section is a hit; tapping an already hit section again
                // ends the test.
                bool hit = false;
                for (int i = 0; i < _sections.Sections.Count; i++)
                {
                    if (_sections.Sections[i].Hit) { 
                        if (_sections.Sections[i].TestForHit(position)) {
                            hit = false;
                            SoundManager.Instance.PlaySFX(CLIP_MISS);
                            break;
                        }
                        continue; 
                    }
                    if (_sections.Sections[i].TestForHit(position))
                    {
                        BattleFxManager.Instance.ShowRandomHitLighting(_hand.LightingHitTarget.position);
                        if (_sections.Sections[i].TestForBonusHit(position))
                        {
                            OnBonusHit();
                            SoundManager.Instance.PlaySFX(CLIP_BONUS_HIT);
                        }
                        hit = true;
                        SoundManager.Instance.PlaySFX(CLIP_HIT);
                        break;
                    }
                }
                if (hit) {
                    // Each hit section adds an equal share to Result; for example, with 4
                    // sections, 3 hits add 0.75.
                    _data.Result += 1f / _sections.Sections.Count;
                }
                else
                {
                    SoundManager.Instance.PlaySFX(CLIP_MISS);
                    _breake = true;
                }
            }
        }
    }
}
