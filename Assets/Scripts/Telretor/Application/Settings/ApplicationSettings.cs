/*
 * Editor-created settings asset with the tuning values that the managers read, grouped by the
 * headers below.
 */
namespace Telretor.Application.Settings
{
	using Telretor.Application.Managers;
	using UnityEngine;

	[CreateAssetMenu(menuName = "Telretor/Application/ApplicationSettings")]
	public class ApplicationSettings : ScriptableObject
	{
		[Header("Player")]
		public float playerRegularSpeed;
		public float playerAccelerationTime;
		public float playerGravity;
		public float playerFlipPower;
		public float playerBoostSpeed;
		public float playerMaxBoostSpeed;
		public float playerPerfectBoostSpeed;
		public float playerPerfectStartTime;
		public float playerPerfectEndTime;
		public float playerLandingDeathAngle;

		[Header("Control")]
		public float controlRangeX;
		public float controlSensitivity;

		[Header("Bots")]
		public Vector3[] botsPositions;

		/// <summary>
		/// LevelsManager adds levelLengthStep per level past the first, up to levelLengthMax; the
		/// tutorial race uses tutorialLevelLength instead.
		/// </summary>
		[Header("Levels")]
		public float tutorialLevelLength;
		public float levelLength;
		public float levelLengthStep;
		public float levelLengthMax;

		[Header("Generation")]
		public float generationDistance;
		public float generationContentStartEpsilon;
		public float generationContentFinishEpsilon;
		public float generationFinishEpsilon;
		public float generationRampsNearFinishRestrictedDistance;

		[Header("Rewards")]
		public int rewardFlip;
		public int rewardPerfectLanding;
		public float coinToCounterTime;

		[Header("Exchange")]
		public int minimumGemsQuantityForExchange;
		public int minimumAmountOfCoinsPerPurchase;
		public int minStep;
		public int maxStep;
		public int coinsPerStep;

		/// <summary>
		/// upgradePriceStep is the price per owned level; each percent is added once per level to
		/// its multiplier.
		/// </summary>
		[Header("Upgrades")]
		public int upgradePriceStep;
		public int upgradeCoinPercent;
		public int upgradeFlipPercent;

		/// <summary>
		/// missionsCount must not exceed the missions array length; missionsRefreshTime is in the
		/// seconds that Times.NowSeconds returns.
		/// </summary>
		[Header("Missions")]
		public int missionsCount;
		public int missionsRefreshTime;
		public MissionsManager.Mission[] missions;
	}
}
