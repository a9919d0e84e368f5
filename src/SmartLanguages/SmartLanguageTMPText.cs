/*
 * Puts the LanguageData text for the saved-settings language into a TextMeshPro text on the same
 * object.
 */
using Cores.Saves;
using static Cores.Saves.Manager;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;

namespace SmartLanguages
{
    [AddComponentMenu("Smart Language/TMP Text")]
    public class SmartLanguageTMPText : SmartLanguage
    {
        [SerializeField, HideInNormalInspector] private TMP_Text text;

        protected override void UpdateLanguage()
        {
            text.text = data.GetInLanguage(SaveSetting.Language);
        }

        private void OnValidate()
        {
            // The reference is filled only when the editor validates the component, so a TMP_Text
            // must already be on the object at that point.
            text = GetComponent<TMP_Text>();
        }
    }
}
