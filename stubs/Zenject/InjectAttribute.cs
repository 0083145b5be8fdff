// Stand-in for Zenject (injection marker): marks fields and properties the container fills, optionally by id.
using System;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Constructor | AttributeTargets.Method)]
    public class InjectAttribute : Attribute
    {
        public object Id;
    }
}
