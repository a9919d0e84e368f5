/*
 * Plays a click sound each time the Button on the same object is clicked, through an AudioSource
 * added in Awake.
 */
using Cores.Saves;
using SmartUnity;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Uis.Components
{
    public class ButtonSoundClick : MonoBehaviour
    {
        [SerializeField] private AudioClip audioClip;
        private                  AudioSource audioSource;

        public void Awake()
        {
            // The source is created at runtime, and playOnAwake is off so it only sounds on click.
            audioSource             = gameObject.AddComponent<AudioSource>();
            audioSource.clip        = audioClip;
            audioSource.playOnAwake = false;

            GetComponent<Button>().onClick.AddListener( SoundClick );
        }


        private void SoundClick()
        {
            // Sound plays only when both checks pass.
            if( EventSystemManager.ClickEnabledBuffer() && Manager.SaveSetting.SoundEnabled )
                audioSource.PlayOneShot( audioClip );
        }
    }
}
