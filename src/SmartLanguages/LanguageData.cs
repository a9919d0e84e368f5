/*
 * Asset that holds one text per language, indexed by Language.Index. OnValidate keeps the array
 * length equal to LanguageList.NumberOfLanguage, and GetInLanguage returns the entry for a
 * language.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace SmartLanguages
{
    [CreateAssetMenu(fileName = "Language", menuName = "Smart Language/Language Data")]
    public class LanguageData : ScriptableObject
    {
        [SerializeField, ListDrawerSettings(Expanded = true, HideAddButton = true, HideRemoveButton = true, DraggableItems = false, OnBeginListElementGUI = "OnBeginListElementGUI", OnEndListElementGUI = "OnEndListElementGUI"), TextArea] private string[] values = new string[0];

        public string[] Values => values;

        public void OnValidate()
        {
            // Resize pads with nulls or drops trailing entries. For example, going from 2 to 3
            // languages keeps both texts and adds a null third slot, which GetInLanguage treats as
            // unset.
            if (values.Length != LanguageList.NumberOfLanguage) System.Array.Resize(ref values, LanguageList.NumberOfLanguage);
        }

        public string GetInLanguage(Language _language)
        {
            // Index has to lie within the array, which OnValidate sizes to the language count.
            string text = values[_language.Index];

            // An empty or unset entry falls back to slot 0's text.
            if (!string.IsNullOrEmpty(text)) return text;
            return values[0];
        }
    }
}
