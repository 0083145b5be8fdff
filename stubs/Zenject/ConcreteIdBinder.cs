// Stand-in for Zenject (bindings): one contract type's binding, configured by chained calls.
using System;

namespace Zenject
{
    public class ConcreteIdBinder
    {
        internal readonly Type ContractType;
        internal object Id;
        internal Type ConcreteType;
        internal bool HasInstance;
        internal object Instance;
        internal bool IsSingle;

        internal ConcreteIdBinder(Type contractType)
        {
            ContractType = contractType;
            ConcreteType = contractType;
        }

        public ConcreteIdBinder WithId(object id)
        {
            Id = id;
            return this;
        }

        /// <summary>
        /// Any type is accepted here; Zenject's To requires the type to derive from the contract.
        /// </summary>
        public ConcreteIdBinder To<TImpl>()
        {
            ConcreteType = typeof(TImpl);
            return this;
        }

        public ConcreteIdBinder FromInstance(object instance)
        {
            HasInstance = true;
            Instance = instance;
            return this;
        }

        public ConcreteIdBinder AsSingle()
        {
            IsSingle = true;
            return this;
        }
    }
}
