/*
 * ScriptableObject asset, created from the Telretor/Development entry of the Create asset menu,
 * that holds developer switches and preset platform values. It groups storage and scene clearing,
 * hierarchy hiding, and remote config and pipeline switches. It also holds preset results and
 * availability flags for purchases, services, vibration, gyroscope, internet, permissions, share
 * and each ad type. The effect of each field depends on the code that reads the asset.
 */
using UnityEngine;

namespace Telretor.Settings
{
    [CreateAssetMenu(menuName = "Telretor/Development")]
    public class Development : ScriptableObject
    {
        public bool clearStorage;
        public bool clearScene;

        [Space]
        public bool hideElementsInHierarchy;
        public bool hideElementsInGroups;
        
        [Space]
        public bool disableRemoteConfig;
        public bool disablePipelineChange;

        [Header("Purchases")]
        public Platform.Purchases.Result purchases;

        [Header("Services")]
        public Platform.Services.Result services;

        public bool servicesConnected;
        public bool servicesAvailable;

        [Header("Vibration")]
        public bool vibrationAvailable;

        [Header("Gyroscope")]
        public bool gyroscopeAvailable;

        [Header("Internet")]
        public Platform.Internet.Type internetType;

        [Header("Permissions")]
        public bool permissionsAvailable;
        public bool permissionsAccepted;

        [Header("Share")]
        public Platform.Share.Result shareResult;

        [Header("Advertisement")]
        public Platform.Ad.Result[] promotion;

        public bool promotionAvailable;

        public Platform.Ad.Result[] interstitial;

        public bool interstitialAvailable;

        public Platform.Ad.Result[] incentivized;

        public bool incentivizedAvailable;

        public Platform.Ad.Result[] video;

        public bool videoAvailable;
    }
}
