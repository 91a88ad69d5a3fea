/*
 * ScriptableObject asset, created from the Telretor/Settings entry of the Create asset menu, that
 * holds app configuration. It covers the publisher and provider types, per-ad-type display and
 * fetch options, and the default music setting. It also keeps per-platform identifiers hidden from
 * the Inspector. Nested structs group values per ad type and per platform, iphone and android, so
 * Unity serializes them as nested sections of one asset.
 */
using System;
using UnityEngine;

namespace Telretor.Settings
{
    [CreateAssetMenu(menuName = "Telretor/Settings")]
    public class Settings : ScriptableObject
    {
        /// <summary>
        /// Serializable is required for Unity to store these struct fields inside the asset and
        /// show them in the Inspector.
        /// </summary>
        [Serializable]
        public struct AdvertisementSetting
        {
            public string ironsource;
            public string admob;
        }

        [Serializable]
        public struct AdvertisementSettings
        {
            public AdvertisementSetting iphone;
            public AdvertisementSetting android;
        }

        public enum BannerDisplaySettings
        {
            None,
            OnApplicationStart,
            OnMenuState,
            OnGameState,
            OnFinishState
        }

        [Serializable]
        public struct BannerSettings
        {
            public BannerDisplaySettings display;
        }

        public enum DisplaySettings
        {
            None,
            Display
        }

        public enum FetchSettings
        {
            None,
            OnAdvance,
            OnRequest
        }

        [Serializable]
        public struct IncentivizedSettings
        {
            public DisplaySettings display;
            public FetchSettings fetch;
        }

        [Serializable]
        public struct IndexesSettings
        {
            public string iphone;
            public string android;
        }

        [Serializable]
        public struct InterstitialSettings
        {
            public DisplaySettings display;
            public FetchSettings fetch;
            public int frequency;
            public int skip;
            public int time;
        }

        [Serializable]
        public struct PromotionSettings
        {
            public DisplaySettings display;
        }

        [Serializable]
        public struct ServicesSettings
        {
            /// <summary>
            /// Per-platform arrays of string entries. An empty array is allowed by the type.
            /// </summary>
            public string[] iphone;
            public string[] android;
        }

        [Serializable]
        public struct SquareSettings
        {
            public DisplaySettings display;
            public int frequency;
        }

        [Serializable]
        public struct VideoSettings
        {
            public DisplaySettings display;
            public FetchSettings fetch;
        }

        /// <summary>
        /// Permissions switches on a publisher value of this enum type to pick the privacy-settings
        /// backend.
        /// </summary>
        [Header("Settings")]
        public Publisher.Type publisher;

        public Provider.Type provider;

        [Space]
        [Header("Ad settings")]
        public PromotionSettings promotion;

        public SquareSettings square;
        public BannerSettings banner;
        public InterstitialSettings interstitial;
        public IncentivizedSettings incentivized;
        public VideoSettings video;

        [Space]
        [Header("Music")]
        public bool musicEnabledDefault;

        /// <summary>
        /// HideInInspector keeps these fields serialized but hides them from the default Inspector,
        /// so they are not edited through the normal asset view.
        /// </summary>
        [HideInInspector] public IndexesSettings indexes;
        [HideInInspector] public ServicesSettings services;
        [HideInInspector] public AdvertisementSettings advertisement;
    }
}
