/*
 * Turns a die model to show a value, using the target rotations from GameVariables. Setting Value
 * to a new value restarts an eased rotation coroutine toward that value's rotation. Setting the
 * same value again snaps the slot there at once.
 */
using UnityEngine;
using System.Collections;

namespace RallaLia.DiceBreaker.Visual
{
    public class Dice3d : VisualElement
    {
        public Transform DiceSlot;
        public float RotationDuration = 1f;
        public Vector3[] Rotations;
        protected Core.DiceValue _currentValue;

        public override bool StartAsDeactivated
        {
            get
            {
                return true;
            }
        }

        public Core.DiceValue Value
        {
            get
            {
                return _currentValue;
            }
            set
            {
                if (_currentValue != value)
                {
                    _currentValue = value;
                    // Stopping running coroutines first means a quick second change starts from
                    // wherever the previous rotation had reached.
                    StopAllCoroutines();
                    StartCoroutine(Rotate());
                }
                else
                {
                    DiceSlot.localRotation = Core.GameVariables.ValueRotations[(int)Value];
                }
            }
        }

        protected IEnumerator Rotate()
        {
            Quaternion startRotation = DiceSlot.localRotation;
            Quaternion destinationRotation = Core.GameVariables.ValueRotations[(int)Value];
            float timer = 0f;
            // A zero duration snaps straight to the target, which also avoids dividing by zero in
            // timer / RotationDuration.
            if (RotationDuration == 0f)
            {
                DiceSlot.localRotation = destinationRotation;
                yield break;
            }
            while (timer < RotationDuration)
            {
                timer += Time.deltaTime;
                // Progress goes through sine easing and is clamped, so the last frame lands on the
                // destination even when timer overshoots the duration.
                DiceSlot.localRotation = Quaternion.Lerp(startRotation, destinationRotation, Mathf.Clamp01(iTween.easeInOutSine(0, 1, timer / RotationDuration)));
                yield return null;
            }
        }
    }
}
