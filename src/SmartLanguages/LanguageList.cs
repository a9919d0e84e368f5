/*
 * Singleton asset that holds the ordered list of languages, with static accessors to that list. It
 * caches the list count on enable and on editor validation, and LanguageData uses that count to
 * size its text arrays. DropdownList builds UI dropdown options from the enabled languages only.
 */
using System.Collections.Generic;
using SmartUnity;
using UnityEngine;
using UnityEngine.UI;

namespace SmartLanguages
{
    [ExecutionOrder(-4000)]
    [ScriptableObjectSingle("Datas")]
    public class LanguageList : ScriptableObjectSingle<LanguageList>
    {
        [SerializeField] private List<Language> list = new List<Language>();

        /// <summary>
        /// This stays -1 until OnEnable or OnValidate sets it. It is not refreshed when the list is
        /// changed at runtime.
        /// </summary>
        private int numberOfLanguage = -1;

        public static List<Language> List => instance.list;
        public static int NumberOfLanguage => instance.numberOfLanguage;

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        static void OnBeforeSceneLoad()
        {
            // Runs before the first scene loads, so the load happens ahead of any component's
            // Awake.
            LoadResource();
        }

        private void OnEnable()
        {
            numberOfLanguage = list.Count;
        }

        private void OnValidate()
        {
            numberOfLanguage = list.Count;
        }

        public static List<Dropdown.OptionData> DropdownList
        {
            get
            {
                var options = new List<Dropdown.OptionData>();

                foreach (var language in List)
                {
                    // Skipping disabled entries means a dropdown option's position can differ from
                    // Language.Index once any language is disabled.
                    if (!language.Enabled) continue;
                    options.Add(new Dropdown.OptionData(language.Name));
                }

                return options;
            }
        }
    }
}
