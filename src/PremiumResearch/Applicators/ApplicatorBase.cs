/*
 * Base for premium research effects, which write a level-based result into the injected runtime
 * model.
 */
using UnityEngine;
using Zenject;

namespace Zaltanix.IdleMarket.PremiumResearch.Applicators
{
	public abstract class ApplicatorBase
	{
		[Inject] protected PremiumResearchRuntimeModel _model;

		public abstract void Apply(PremiumResearchDynamicModel dynamicModel, PremiumResearchStaticModel staticModel);
	}
}
