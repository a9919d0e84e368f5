/*
 * Plays a click clip when the Toggle on the same GameObject changes value. The clip plays through
 * an AudioSource added in Awake. It is gated by an event-system check and by the sound setting.
 */
using Cores.Saves;
using SmartUnity;
using UnityEngine;
using UnityEngine.UI;

namespace Uis.Components
{
    public class ToggleSoundClick : MonoBehaviour
    {
        #region Public Methods

        public void Awake()
        {
            audioSource = gameObject.AddComponent<AudioSource>();
            audioSource.clip = audioClip;
            audioSource.playOnAwake = false;

            // Awake needs a Toggle on this GameObject, or this line throws.
            GetComponent<Toggle>().onValueChanged.AddListener(SoundClick);
        }

        #endregion


        #region Private Fields

        [SerializeField] AudioClip audioClip = null;
        AudioSource audioSource = null;

        [SerializeField] bool onAndOff = false;
        [SerializeField] bool aboveSettings = false;

        #endregion


        #region Private Methods

        void SoundClick(bool _value)
        {
            // Switching on always qualifies; switching off plays only when onAndOff is set.
            if (_value || onAndOff)
            {
                if (EventSystemManager.ClickEnabledBuffer())
                {
                    // aboveSettings lets this toggle play even when sound is turned off in the
                    // saved settings.
                    if (Manager.SaveSetting.SoundEnabled || aboveSettings)
                    {
                        audioSource.PlayOneShot(audioClip);
                    }
                }
            }
        }

        #endregion
    }
}
