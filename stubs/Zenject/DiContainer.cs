// Stand-in for Zenject (container): binds types, creates objects and fills their [Inject] members.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    public class DiContainer
    {
        private const BindingFlags MemberFlags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private readonly List<ConcreteIdBinder> _bindings = new List<ConcreteIdBinder>();

        public DiContainer()
        {
            Bind<DiContainer>().FromInstance(this);
        }

        public ConcreteIdBinder Bind<T>()
        {
            var binder = new ConcreteIdBinder(typeof(T));
            _bindings.Add(binder);
            return binder;
        }

        public void BindFactory<P1, P2, TValue, TFactory>() where TFactory : Factory<P1, P2, TValue>
        {
            Bind<TFactory>().AsSingle();
        }

        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T));
        }

        public object Resolve(Type type, object id = null)
        {
            // The first matching binding wins here; Zenject throws when a single value is resolved
            // and several bindings match.
            ConcreteIdBinder binding = _bindings.Find(b => b.ContractType == type && Equals(b.Id, id));
            if (binding == null)
            {
                throw new ZenjectException("Unable to resolve type '" + type.FullName + "'" + (id == null ? "" : " with id '" + id + "'") + ": nothing is bound to it.");
            }
            if (binding.HasInstance)
            {
                return binding.Instance;
            }
            if (!binding.IsSingle)
            {
                return Instantiate(binding.ConcreteType, new object[0]);
            }
            if (binding.Instance == null)
            {
                // The single is cached before its members are injected, so singles may inject each other.
                Create(binding.ConcreteType, new object[0], created => binding.Instance = created);
            }
            return binding.Instance;
        }

        public void Inject(object obj)
        {
            // Only fields and properties are filled; [Inject] methods, which Zenject calls after
            // member injection, are skipped here.
            for (Type type = obj.GetType(); type != null; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(MemberFlags))
                {
                    InjectAttribute inject = field.GetCustomAttribute<InjectAttribute>();
                    if (inject != null)
                    {
                        field.SetValue(obj, Resolve(field.FieldType, inject.Id));
                    }
                }
                foreach (PropertyInfo property in type.GetProperties(MemberFlags))
                {
                    InjectAttribute inject = property.GetCustomAttribute<InjectAttribute>();
                    if (inject != null)
                    {
                        property.GetSetMethod(true).Invoke(obj, new[] { Resolve(property.PropertyType, inject.Id) });
                    }
                }
            }
        }

        public void InjectGameObject(GameObject gameObject)
        {
            foreach (Component component in gameObject.Components.ToArray())
            {
                Inject(component);
            }
            for (int i = 0; i < gameObject.transform.childCount; i++)
            {
                InjectGameObject(gameObject.transform.GetChild(i).gameObject);
            }
        }

        public T Instantiate<T>(params object[] extraArgs)
        {
            return (T)Instantiate(typeof(T), extraArgs);
        }

        public object Instantiate(Type type, object[] extraArgs)
        {
            return Create(type, extraArgs, null);
        }

        public GameObject InstantiatePrefab(GameObject prefab)
        {
            GameObject clone = UnityEngine.Object.Instantiate(prefab);
            InjectGameObject(clone);
            return clone;
        }

        // Builds with the widest public constructor (extra args by type, the rest resolved), reports it, then injects its members.
        private object Create(Type type, object[] extraArgs, Action<object> onCreated)
        {
            ConstructorInfo[] constructors = type.GetConstructors();
            if (constructors.Length == 0)
            {
                throw new ZenjectException("Unable to instantiate type '" + type.FullName + "': it has no public constructor.");
            }
            // A constructor marked [Inject] gets no preference here, unlike in Zenject, which
            // picks it among several.
            ConstructorInfo constructor = constructors[0];
            foreach (ConstructorInfo candidate in constructors)
            {
                if (candidate.GetParameters().Length > constructor.GetParameters().Length)
                {
                    constructor = candidate;
                }
            }

            ParameterInfo[] parameters = constructor.GetParameters();
            var arguments = new object[parameters.Length];
            var used = new bool[extraArgs.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                int extra = -1;
                for (int j = 0; j < extraArgs.Length && extra < 0; j++)
                {
                    if (!used[j] && parameters[i].ParameterType.IsInstanceOfType(extraArgs[j]))
                    {
                        extra = j;
                    }
                }
                if (extra >= 0)
                {
                    used[extra] = true;
                    arguments[i] = extraArgs[extra];
                }
                else
                {
                    arguments[i] = Resolve(parameters[i].ParameterType);
                }
            }

            // Extra arguments that no parameter took are dropped silently here; Zenject throws
            // when passed arguments go unused.
            object created = constructor.Invoke(BindingFlags.DoNotWrapExceptions, null, arguments, null);
            onCreated?.Invoke(created);
            Inject(created);
            return created;
        }
    }
}
