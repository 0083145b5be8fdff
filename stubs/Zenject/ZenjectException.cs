// Stand-in for Zenject (errors): thrown when the container cannot resolve a type.
using System;

namespace Zenject
{
    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message)
        {
        }
    }
}
