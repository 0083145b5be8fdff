/*
 * Checks that each premium research applicator, built through the scene's container, turns a
 * research level and a per-level bonus into a value on the shared PremiumResearchRuntimeModel.
 * Each test starts the scene first, because the container and the runtime model only exist after
 * that. It then applies the applicators and reads the resolved model back. The second test also
 * checks that the shop speed result reaches a live zone's service time.
 */
using Xunit;
using Zaltanix.IdleMarket.Generators;
using Zaltanix.IdleMarket.PremiumResearch;
using Zaltanix.IdleMarket.PremiumResearch.Applicators;

namespace Zaltanix.IdleMarket.Tests
{
    public class ResearchTests : SceneTest
    {
        private PremiumResearchRuntimeModel Research => Container.Resolve<PremiumResearchRuntimeModel>();

        /// <summary>
        /// The applicator is made by the container so its dependencies are injected. The dynamic
        /// model carries only the level, and the static model carries the bonus and the shop
        /// "bakery", so every shop-keyed result lands under that key.
        /// </summary>
        private void Apply<T>(int level, float bonus = 0.25f) where T : ApplicatorBase
        {
            Container.Instantiate<T>().Apply(new PremiumResearchDynamicModel { level = level },
                new PremiumResearchStaticModel { bonus_per_level = bonus, shop = "bakery" });
        }

        [Fact]
        public void ApplicatorsSetTheirValuesFromLevelAndBonus()
        {
            StartScene();
            Apply<ApplicatorCashierCost>(2);
            Apply<ApplicatorCashierSpeed>(2);
            Apply<ApplicatorClientsSpeed>(2);
            Apply<ApplicatorEvolutionMult>(2);
            Apply<ApplicatorFamilyMult>(2);
            Apply<ApplicatorGeneralManager>(0);
            Apply<ApplicatorQualitySeal>(0);
            Apply<ApplicatorRewardVIP>(2);
            Apply<ApplicatorSalaryCost>(2);
            Apply<ApplicatorShopCost>(2);
            // With level 2 and bonus 0.25, values that grow are expected at 1 + 2 × 0.25 = 1.5 and
            // values that shrink at 1 − 2 × 0.25 = 0.5. The two flag applicators are expected to
            // switch on at level 0.
            Apply<ApplicatorVideoPowerUp>(3, 0.5f);

            Assert.Equal(0.5f, Research.cashierCostMultiplier);
            Assert.Equal(1.5f, Research.cashierSpeedMutliplier);
            Assert.Equal(1.5f, Research.peopleSpeedMultiplier);
            Assert.Equal(1.5f, Research.evolutionMultiplier);
            Assert.Equal(0.5f, Research.probailityTwoPeopleInside);
            Assert.True(Research.generalManagerAvaiable);
            Assert.True(Research.qualitySeal);
            Assert.Equal(1.5f, Research.rewardVipMultiplier);
            Assert.Equal(0.5f, Research.salaryReduction);
            Assert.Equal(0.5, Research.shopCostMultiplier["bakery"]);
            Assert.Equal(1, Research.maxVideoPowerUp);
        }

        [Fact]
        public void ShopSpeedRefusesZeroAndChangesTheZonesServiceTime()
        {
            StartScene();
            GeneratorController bakery = System.Array.Find(UnityEngine.Object.FindObjectsOfType<GeneratorController>(), zone => zone.Shop == "bakery");
            Assert.Equal(2f, bakery.ServiceTime);

            // Level 4 at 0.25 would give 1 − 4 × 0.25 = 0, so no entry is written and the zone
            // keeps its 2-second service time.
            Apply<ApplicatorShopSpeed>(4);
            Assert.False(Research.shopSpeedMultiplier.ContainsKey("bakery"));
            Assert.Equal(2f, bakery.ServiceTime);

            // Level 2 gives 0.5, and the bakery's 2-second service time becomes 2 × 0.5 = 1
            // second.
            Apply<ApplicatorShopSpeed>(2);
            Assert.Equal(0.5, Research.shopSpeedMultiplier["bakery"]);
            Assert.Equal(1f, bakery.ServiceTime);
        }
    }
}
