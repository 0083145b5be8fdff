// Stand-in for UnityEngine (engine loop): the stand-in's own API in place of Unity's player loop; steps frames and unloads the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using DG.Tweening;

namespace UnityEngine
{
    public static class Engine
    {
        private class RunningCoroutine
        {
            public MonoBehaviour Owner;
            public IEnumerator Routine;
            public int Frame;
            public float ResumeTime;
        }

        private const BindingFlags MethodFlags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        // Every GameObject of the scene, in creation order.
        internal static readonly List<GameObject> SceneObjects = new List<GameObject>();

        private static readonly List<RunningCoroutine> _coroutines = new List<RunningCoroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        private static int _frame;

        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            _frame++;

            List<Behaviour> behaviours = GetBehaviours();
            // Awake waits for the next Step and reaches only behaviours present when that Step
            // began; Unity sends Awake as soon as an active object gets the component.
            foreach (Behaviour behaviour in behaviours)
            {
                if (!behaviour._awoken && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour._awoken = true;
                    SendTo(behaviour, "Awake");
                }
            }
            foreach (Behaviour behaviour in behaviours)
            {
                if (behaviour._awoken && !behaviour._started && behaviour.isActiveAndEnabled)
                {
                    behaviour._started = true;
                    SendTo(behaviour, "Start");
                }
            }
            foreach (Behaviour behaviour in behaviours)
            {
                if (behaviour._started && behaviour.isActiveAndEnabled)
                {
                    SendTo(behaviour, "Update");
                }
            }
            AdvanceCoroutines();
        }

        public static void Clear()
        {
            // OnDestroy goes to every behaviour, including ones never awoken or on inactive
            // objects; Unity calls it only on objects that were once active.
            foreach (Behaviour behaviour in GetBehaviours())
            {
                SendTo(behaviour, "OnDestroy");
            }
            SceneObjects.Clear();
            _coroutines.Clear();
            DOTween.Reset();
            Time.time = 0f;
            Time.deltaTime = 0f;
            _frame = 0;
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new RunningCoroutine { Owner = owner, Routine = routine };
            if (MoveNext(coroutine))
            {
                _coroutines.Add(coroutine);
            }
        }

        // Calls the named instance method (any access level, most derived first) with no argument, or with value if it takes one.
        internal static void SendTo(Component target, string methodName, object value = null)
        {
            MethodInfo method = FindMethod(target.GetType(), methodName);
            if (method == null)
            {
                return;
            }
            object[] arguments = method.GetParameters().Length == 0 ? null : new[] { value };
            // The result is dropped, so an IEnumerator Start never runs its body here, whereas
            // Unity runs it as a coroutine.
            method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }

        private static MethodInfo FindMethod(Type type, string methodName)
        {
            if (_methods.TryGetValue((type, methodName), out MethodInfo cached))
            {
                return cached;
            }
            MethodInfo found = null;
            for (Type declaring = type; declaring != null && found == null; declaring = declaring.BaseType)
            {
                foreach (MethodInfo method in declaring.GetMethods(MethodFlags))
                {
                    if (method.Name == methodName && method.GetParameters().Length <= 1)
                    {
                        found = method;
                        break;
                    }
                }
            }
            _methods[(type, methodName)] = found;
            return found;
        }

        private static List<Behaviour> GetBehaviours()
        {
            var behaviours = new List<Behaviour>();
            foreach (GameObject gameObject in SceneObjects)
            {
                foreach (Component component in gameObject.Components)
                {
                    if (component is Behaviour behaviour)
                    {
                        behaviours.Add(behaviour);
                    }
                }
            }
            return behaviours;
        }

        private static void AdvanceCoroutines()
        {
            foreach (RunningCoroutine coroutine in _coroutines.ToArray())
            {
                if (!coroutine.Owner.gameObject.activeInHierarchy)
                {
                    _coroutines.Remove(coroutine);
                    continue;
                }
                // A routine waits at least until the frame after it yielded.
                if (coroutine.Frame >= _frame || Time.time < coroutine.ResumeTime)
                {
                    continue;
                }
                if (!MoveNext(coroutine))
                {
                    _coroutines.Remove(coroutine);
                }
            }
        }

        private static bool MoveNext(RunningCoroutine coroutine)
        {
            if (!coroutine.Routine.MoveNext())
            {
                return false;
            }
            coroutine.Frame = _frame;
            // Every yielded value except WaitForSeconds resumes on the next frame here; Unity
            // waits out its other instructions, such as WaitUntil, by their own rules.
            coroutine.ResumeTime = coroutine.Routine.Current is WaitForSeconds wait ? Time.time + wait._seconds : float.NegativeInfinity;
            return true;
        }
    }
}
