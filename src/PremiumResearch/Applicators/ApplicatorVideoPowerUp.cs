/*
 * Sets the maximum number of video power-ups to level times bonus, rounded down; level 5 at 0.3
 * gives 1.5, stored as 1.
 */
using UnityEngine;

namespace Zaltanix.IdleMarket.PremiumResearch.Applicators
{
    public class ApplicatorVideoPowerUp : ApplicatorBase
    {
        public override void Apply(PremiumResearchDynamicModel dynamicModel, PremiumResearchStaticModel staticModel)
        {
            _model.maxVideoPowerUp = Mathf.FloorToInt(dynamicModel.level * staticModel.bonus_per_level);
        }
    }
}
