// Stand-in for the Unity engine (UnityEngine.UI): Selectable and the controls (Button, Slider, Toggle, Dropdown).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour
    {
        bool _interactable = true;

        public bool interactable
        {
            get { return _interactable; }
            set { _interactable = value; }
        }

        /// <summary>Interactable, and no enclosing CanvasGroup says otherwise.</summary>
        public virtual bool IsInteractable()
        {
            if (!_interactable)
            {
                return false;
            }
            // This stub checks the CanvasGroups of every ancestor up to the root. Unity stops
            // climbing after a group whose ignoreParentGroups is set, a flag this stub never
            // reads.
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (g.enabled && !g.interactable)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return _onClick; }
            set { _onClick = value; }
        }

        /// <summary>A click on an active, interactable button invokes onClick.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // The event data is ignored here, so a click with any pointer button invokes onClick.
            // Unity's Button reacts only to the left button.
            if (IsActive() && IsInteractable())
            {
                _onClick.Invoke();
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        float _min;
        float _max = 1f;
        float _value;
        /// <summary>
        /// Here wholeNumbers is a plain field, so turning it on later does not round the current
        /// value. Unity's wholeNumbers setter re-applies the value.
        /// </summary>
        public bool wholeNumbers;
        SliderEvent _onValueChanged = new SliderEvent();

        public SliderEvent onValueChanged
        {
            get { return _onValueChanged; }
            set { _onValueChanged = value; }
        }

        public float minValue
        {
            get { return _min; }
            set
            {
                _min = value;
                Set(_value);
            }
        }

        public float maxValue
        {
            get { return _max; }
            set
            {
                _max = value;
                Set(_value);
            }
        }

        /// <summary>Clamped to [minValue, maxValue] (rounded with wholeNumbers); onValueChanged fires when it changes.</summary>
        public float value
        {
            get { return _value; }
            set { Set(value); }
        }

        void Set(float input)
        {
            float v = Mathf.Clamp(input, Mathf.Min(_min, _max), Mathf.Max(_min, _max));
            if (wholeNumbers)
            {
                v = Mathf.Round(v);
            }
            if (v == _value)
            {
                return;
            }
            _value = v;
            _onValueChanged.Invoke(v);
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        bool _isOn;
        ToggleEvent _onValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged
        {
            get { return _onValueChanged; }
            set { _onValueChanged = value; }
        }

        /// <summary>onValueChanged fires when it changes.</summary>
        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value)
                {
                    return;
                }
                _isOn = value;
                _onValueChanged.Invoke(value);
            }
        }

        /// <summary>A click on an active, interactable toggle flips it.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // The event data is ignored here, so any pointer button flips the toggle. Unity's
            // Toggle reacts only to the left button.
            if (IsActive() && IsInteractable())
            {
                isOn = !isOn;
            }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        public class OptionData
        {
            public string text;

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        int _value;
        public List<OptionData> options = new List<OptionData>();
        DropdownEvent _onValueChanged = new DropdownEvent();

        public DropdownEvent onValueChanged
        {
            get { return _onValueChanged; }
            set { _onValueChanged = value; }
        }

        /// <summary>Clamped to the options when there are any; onValueChanged fires when it changes.</summary>
        public int value
        {
            get { return _value; }
            set
            {
                // With no options, this stub stores the value unclamped and fires onValueChanged.
                // In play mode, Unity's Dropdown leaves the value unchanged when the option list
                // is empty.
                int v = options.Count > 0 ? Mathf.Clamp(value, 0, options.Count - 1) : value;
                if (v == _value)
                {
                    return;
                }
                _value = v;
                _onValueChanged.Invoke(v);
            }
        }
    }
}
