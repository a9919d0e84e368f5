/*
 * Holds designer-set tuning and service settings in one ScriptableObject asset and exposes each
 * field through a static read-only property. OnBeforeSceneLoad loads the asset before the first
 * scene, so the static properties can read instance from the start.
 */
using SmartUnity;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cores.Datas {
    [ScriptableObjectSingle("Datas")]
    public class Data : ScriptableObjectSingle<Data> {

        [SerializeField, FoldoutGroup("Player")]
        private int sizeGrowBy;
        [SerializeField, FoldoutGroup("Player")]
        private int sizeExtra;

        /// <summary>
        /// Odin's ValueDropdown finds this member by the name string "tenjinApiKeys", so renaming
        /// it without changing the attribute breaks the dropdown.
        /// </summary>
        ValueDropdownList<string> tenjinApiKeys;
        [SerializeField, FoldoutGroup("Api"), ValueDropdown("tenjinApiKeys")]
        private string tenjinApiKey;
        [SerializeField, FoldoutGroup("Api")]
        private MoPubBase.LogLevel mopubLog;

        [SerializeField, FoldoutGroup("In App Purchase")]
        private string inAppNoAdsIos;
        [SerializeField, FoldoutGroup("In App Purchase")]
        private string inAppNoAdsAndroid;

        [SerializeField, FoldoutGroup("Achievement")]
        private int achievementNumberFood;

        [SerializeField, FoldoutGroup("Debug")]
        private bool phoneDebug;

        #region Life Cycle

        #region RuntimeInitializeOnLoadMethod
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        public static void OnBeforeSceneLoad() {
            LoadResource();
        }
        #endregion

        #endregion

        #region Static
        /// <summary>
        /// Every static property reads through instance, so they rely on the load done in
        /// OnBeforeSceneLoad.
        /// </summary>
        public static int SizeGrowBy {
            get {
                return instance.sizeGrowBy;
            }
        }

        public static int SizeExtra {
            get {
                return instance.sizeExtra;
            }
        }

        public static string TenjinApiKey {
            get {
                return instance.tenjinApiKey;
            }
        }

        public static MoPubBase.LogLevel MopubLog {
            get {
                return instance.mopubLog;
            }
        }

        public static string InAppNoAds {
            get {
                return instance.inAppNoAdsAndroid;
            }
        }

        public static int AchievementNumberFood {
            get {
                return instance.achievementNumberFood;
            }
        }

        public static bool PhoneDebug {
            get {
                return instance.phoneDebug;
            }
        }
        #endregion
    }
}
