/*
 * Six float fields start at 1, which leaves anything multiplied by them unchanged. The
 * probability, flags and counter start at 0 or false, and both string-keyed dictionaries start
 * empty.
 */
using System.Collections.Generic;

namespace Zaltanix.IdleMarket.PremiumResearch
{
	/// <summary>
	/// Values that the research applicators set and the game reads.
	/// </summary>
	public class PremiumResearchRuntimeModel
	{
		public float cashierCostMultiplier = 1f;
		public float cashierSpeedMutliplier = 1f;
		public float peopleSpeedMultiplier = 1f;
		public float evolutionMultiplier = 1f;
		public float rewardVipMultiplier = 1f;
		public float salaryReduction = 1f;
		public float probailityTwoPeopleInside;
		public bool generalManagerAvaiable;
		public bool qualitySeal;
		public int maxVideoPowerUp;
		public Dictionary<string, double> shopCostMultiplier = new Dictionary<string, double>();
		public Dictionary<string, double> shopSpeedMultiplier = new Dictionary<string, double>();
	}
}
