// Stand-in for the Unity engine: Animator, a state player where each state lasts a nominal length and then reads as ended.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal int hash;
        internal float time;

        public int shortNameHash { get { return hash; } }
        public float normalizedTime { get { return time; } }

        public bool IsName(string name)
        {
            return Animator.StringToHash(name) == hash;
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>Seconds a state plays before it reads as ended.</summary>
        public static float DefaultStateLength = 0.25f;

        // Set by the host; shared with the copies, like the clips of a controller.
        Dictionary<int, List<string>> _endMessages = new Dictionary<int, List<string>>();
        Dictionary<int, int> _transitions = new Dictionary<int, int>();

        [NonSerialized] int _state;
        [NonSerialized] float _time;
        [NonSerialized] bool _endReported = true;
        [NonSerialized] readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        [NonSerialized] readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();

        public static int StringToHash(string name)
        {
            // FNV-1a, 32 bits: stable across runs and processes.
            uint hash = 2166136261;
            foreach (char ch in name ?? "")
            {
                hash = (hash ^ ch) * 16777619;
            }
            return (int)hash;
        }

        /// <summary>True while the animator's object is active and the animator enabled.</summary>
        public bool isInitialized
        {
            get { return isActiveAndEnabled && gameObjectRef.IsLive; }
        }

        /// <summary>Host: an animation event; calls the named method on this object's components when the state ends. Survives Instantiate.</summary>
        public void AddStateEndEvent(int stateHash, string methodName)
        {
            if (!_endMessages.ContainsKey(stateHash))
            {
                _endMessages[stateHash] = new List<string>();
            }
            _endMessages[stateHash].Add(methodName);
        }

        /// <summary>Host: when the state fromStateHash ends, the animator goes on to play toStateHash (an exit transition).</summary>
        public void SetStateTransition(int fromStateHash, int toStateHash)
        {
            _transitions[fromStateHash] = toStateHash;
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (stateNameHash == _state && float.IsNegativeInfinity(normalizedTime))
            {
                return;
            }
            _state = stateNameHash;
            _time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            _endReported = _time >= 1f;
        }

        /// <summary>Plays the state that has the trigger's hash from its beginning.</summary>
        public void SetTrigger(int id)
        {
            Play(id, -1, 0f);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { hash = _state, time = _time };
        }

        /// <summary>There are no transitions: the next state is always none (hash 0).</summary>
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo();
        }

        /// <summary>Back to no state; parameters are kept.</summary>
        public void Rebind()
        {
            _state = 0;
            _time = 0f;
            _endReported = true;
        }

        public void SetFloat(int id, float value) { _floats[id] = value; }
        public float GetFloat(int id) { float v; return _floats.TryGetValue(id, out v) ? v : 0f; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public void SetBool(int id, bool value) { _bools[id] = value; }

        /// <summary>Called by Engine.Step after the coroutines: advances the state and fires its end events once it ends.</summary>
        internal void Tick(float deltaTime)
        {
            if (_state == 0 || _endReported)
            {
                return;
            }
            float length = DefaultStateLength;
            _time += length > 0f ? deltaTime / length : 1f;
            if (_time >= 1f)
            {
                _endReported = true;
                int state = _state;
                List<string> messages;
                if (_endMessages.TryGetValue(state, out messages))
                {
                    foreach (string m in messages.ToArray())
                    {
                        Engine.SendMessage(gameObjectRef, m);
                    }
                }
                int next;
                if (_state == state && _endReported && _transitions.TryGetValue(state, out next))
                {
                    Play(next, -1, 0f);
                }
            }
        }

        /// <summary>Unity resets the animator when its object is deactivated.</summary>
        internal override void EngineDisabled()
        {
            Rebind();
        }

        internal static void Reset()
        {
            DefaultStateLength = 0.25f;
        }
    }
}
