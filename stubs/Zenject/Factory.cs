// Stand-in for Zenject (factories): creates a value through the container from two runtime arguments.
namespace Zenject
{
    public abstract class Factory<P1, P2, TValue>
    {
        [Inject]
        protected DiContainer _container;

        public virtual TValue Create(P1 p1, P2 p2)
        {
            return _container.Instantiate<TValue>(p1, p2);
        }
    }
}
