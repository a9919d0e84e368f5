/*
 * Serializable entry for one language, edited in the inspector and exposed read-only through
 * properties. Its Index picks the matching text slot in each LanguageData values array.
 */
using UnityEngine;

namespace SmartLanguages
{
    [System.Serializable]
    public class Language
    {
        /// <summary>
        /// Defaults to enabled; a disabled entry is left out of LanguageList.DropdownList.
        /// </summary>
        [SerializeField] private bool enabled = true;
        [SerializeField] private string editorName;
        [SerializeField] private string name;
        [SerializeField] private int index;
        [SerializeField] private SystemLanguage[] systemLanguages;

        public bool Enabled => enabled;
        public string EditorName => editorName;
        public string Name => name;
        public int Index => index;
        public SystemLanguage[] SystemLanguages => systemLanguages;

        public Language(int _index, string _editorName, string _name, SystemLanguage[] _systemLanguages)
        {
            index = _index;

            editorName = _editorName;
            name = _name;

            systemLanguages = _systemLanguages;
        }
    }
}
