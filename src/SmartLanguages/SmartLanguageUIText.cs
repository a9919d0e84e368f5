/*
 * Puts the LanguageData text for the saved-settings language into a legacy UI Text on the same
 * object.
 */
using Cores.Saves;
using static Cores.Saves.Manager;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace SmartLanguages
{
    [AddComponentMenu("Smart Language/UI Text")]
    public class SmartLanguageUIText : SmartLanguage
    {
        [SerializeField, HideInNormalInspector] private Text text;

        protected override void UpdateLanguage()
        {
            text.text = data.GetInLanguage(SaveSetting.Language);
        }

        private void OnValidate()
        {
            // The reference is filled only when the editor validates the component, so a Text must
            // already be on the object at that point.
            text = GetComponent<Text>();
        }
    }
}
