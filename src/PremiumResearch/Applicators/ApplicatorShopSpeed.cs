/*
 * Sets the speed multiplier of this research's shop to one minus level times bonus. It then
 * refreshes that zone's visuals when a market system has been injected.
 */
using UnityEngine;
using Zenject;
using Zaltanix.IdleMarket.Market;

namespace Zaltanix.IdleMarket.PremiumResearch.Applicators
{
	public class ApplicatorShopSpeed : ApplicatorBase
	{
		[Inject] private MarketSystem _marketSystem;

		public override void Apply(PremiumResearchDynamicModel dynamicModel, PremiumResearchStaticModel staticModel)
		{
			double speedValue = 1 - dynamicModel.level * staticModel.bonus_per_level;
			// Example: level 10 at 0.1 gives 0, which is rejected and leaves the earlier
			// multiplier in place.
			if (speedValue <= 0)
			{
				Debug.LogError("Setting shop speed below 0, this is an error");
				return;
			}
			_model.shopSpeedMultiplier[staticModel.shop] = speedValue;

			if (_marketSystem != null)
				_marketSystem.RefreshZoneVisuals(staticModel.shop);
		}
	}
}
