// Stand-in for UnityEngine (animation): records parameters and state, and fires clip events listed in place of the controller asset.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity's Animator plays a controller asset and fires animation events at clip keyframes. This
    /// stub instead keeps one pending ClipEvent per SetBool or SetTrigger, each replacing the last,
    /// and sends its message after clipLength seconds. Play only records the state name and ignores
    /// the layer and time.
    /// </summary>
    public class Animator : Behaviour
    {
        // Stand-in for the controller asset: which parameter changes start a clip, and the message its event sends.
        public List<ClipEvent> clipEvents = new List<ClipEvent>();
        public float clipLength = 1f;

        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        private ClipEvent _pendingEvent;
        private float _pendingElapsed;

        public string CurrentState { get; private set; }

        public void SetFloat(string name, float value)
        {
            _floats[name] = value;
        }

        public float GetFloat(string name)
        {
            return _floats.TryGetValue(name, out float value) ? value : 0f;
        }

        public void SetBool(string name, bool value)
        {
            _bools[name] = value;
            foreach (ClipEvent clipEvent in clipEvents)
            {
                if (clipEvent.parameter == name && clipEvent.value == value)
                {
                    StartClip(clipEvent);
                    return;
                }
            }
        }

        public bool GetBool(string name)
        {
            return _bools.TryGetValue(name, out bool value) && value;
        }

        public void SetTrigger(string name)
        {
            foreach (ClipEvent clipEvent in clipEvents)
            {
                if (clipEvent.parameter == name)
                {
                    StartClip(clipEvent);
                    return;
                }
            }
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            CurrentState = stateName;
        }

        public void Rebind()
        {
            _floats.Clear();
            _bools.Clear();
            CurrentState = null;
            _pendingEvent = null;
        }

        private void StartClip(ClipEvent clipEvent)
        {
            _pendingEvent = clipEvent;
            _pendingElapsed = 0f;
        }

        private void Update()
        {
            if (_pendingEvent == null)
            {
                return;
            }
            _pendingElapsed += Time.deltaTime;
            if (_pendingElapsed >= clipLength)
            {
                ClipEvent clipEvent = _pendingEvent;
                _pendingEvent = null;
                gameObject.SendMessage(clipEvent.message);
            }
        }

        [Serializable]
        public class ClipEvent
        {
            public string parameter;
            public bool value;
            public string message;

            public ClipEvent()
            {
            }

            public ClipEvent(string parameter, bool value, string message)
            {
                this.parameter = parameter;
                this.value = value;
                this.message = message;
            }
        }
    }
}
