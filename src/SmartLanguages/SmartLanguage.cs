/*
 * Base component for texts that show localized content. Each enabled instance adds itself to a
 * static list and refreshes its text right away. UpdateLanguages refreshes every registered
 * instance, for example after the chosen language changes, and SetData swaps the asset and then
 * refreshes.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace SmartLanguages
{
    public abstract class SmartLanguage : MonoBehaviour
    {
        private static List<SmartLanguage> smartLanguages = new List<SmartLanguage>();

        [SerializeField, InlineEditor(InlineEditorModes.GUIOnly, InlineEditorObjectFieldModes.Boxed, Expanded = true)] protected LanguageData data;

        protected abstract void UpdateLanguage();

        protected void Awake()
        {
            // With no data assigned, the component disables itself in Awake, so OnEnable does not
            // run and it neither registers nor calls UpdateLanguage.
            if (data == null) enabled = false;
        }

        protected void OnEnable()
        {
            smartLanguages.Add(this);
            UpdateLanguage();
        }

        protected void OnDisable()
        {
            smartLanguages.Remove(this);
        }

        public static void UpdateLanguages()
        {
            foreach (var smartLanguage in smartLanguages)
            {
                smartLanguage.UpdateLanguage();
            }
        }
        
        public void SetData(LanguageData _data)
        {
            data = _data;
            // This refreshes at once even when the component is disabled and not in the static
            // list.
            UpdateLanguage();
        }
    }
}
