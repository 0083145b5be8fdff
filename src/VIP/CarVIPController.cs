/*
 * Differs from its base only in CreatePerson, which asks the inherited people system for a VIP
 * client; the nested Factory builds controllers from a CarModel and CarVIPView.
 */
using Zaltanix.IdleMarket.Cars;
using Zaltanix.IdleMarket.People;
using Zenject;

namespace Zaltanix.IdleMarket.VIP
{
    /// <summary>
    /// A car that brings a VIP visitor.
    /// </summary>
    public class CarVIPController : CarController
    {
        public new class Factory : Factory<CarModel, CarVIPView, CarVIPController>
        {
        }

        public CarVIPController(CarModel model, CarVIPView view) : base(model, view)
        {
        }

        protected override PeopleController CreatePerson()
        {
            return _peopleSystem.CreateVIPClient();
        }
    }
}
