using UnityEngine;
using zaltanix.corebase;
using Zaltanix.IdleMarket.Cars;
using Zaltanix.IdleMarket.Model;
using Zaltanix.IdleMarket.People;
using Zaltanix.IdleMarket.Pool;
using Zaltanix.IdleMarket.PremiumResearch;
using Zaltanix.IdleMarket.VIP;
using Zenject;

namespace Zaltanix.IdleMarket.Market
{
    /// <summary>
    /// Binds the market's systems for Zenject.
    /// </summary>
    public class MarketInstaller : MonoInstaller
    {
        [SerializeField]
        private MarketSystem _marketSystem;
        [SerializeField]
        private CarSystem _carSystem;
        [SerializeField]
        private GameObjectPool _gameplayPool;

        public override void InstallBindings()
        {
            Container.Bind<MarketSystem>().FromInstance(_marketSystem).AsSingle();
            Container.Bind<CarSystem>().FromInstance(_carSystem).AsSingle();
            Container.Bind<GameObjectPool>().WithId("gameplay").FromInstance(_gameplayPool).AsSingle();
            Container.Bind<PeopleSystem>().AsSingle();
            Container.Bind<VIPSystem>().AsSingle();
            Container.Bind<IGameStaticModel>().To<MarketGameStaticModel>().AsSingle();
            Container.Bind<PremiumResearchRuntimeModel>().AsSingle();
            Container.BindFactory<CarModel, CarView, CarController, CarController.Factory>();
            Container.BindFactory<CarModel, CarVIPView, CarVIPController, CarVIPController.Factory>();
        }
    }
}
