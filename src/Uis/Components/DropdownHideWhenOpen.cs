/*
 * Fades a list of CanvasGroups down to openAlpha while this object's Dropdown is open and back to
 * full opacity when it closes. Openness is judged by the dropdown's child count rising above the
 * count recorded in Start. On each change, Update stops the running fades and starts one Fade
 * coroutine per group.
 */
using System.Collections.Generic;
using SmartUnity;
using UnityEngine;
using UnityEngine.UI;
using Coroutine = SmartUnity.Coroutine;

namespace Uis.Components
{
    public class DropdownHideWhenOpen : MonoBehaviour
    {
        [SerializeField] private float fadeDuration = 0.25f;
        [SerializeField] private float openAlpha = 0.1f;
        [SerializeField] private List<CanvasGroup> canvasGroups = new List<CanvasGroup>();
        
        private Dropdown dropdown;
        private int numberElementAtStart;
        private bool dropdownOpen;
        private readonly List<CoroutineHandle> fades = new List<CoroutineHandle>();
        
        public void Awake()
        {
            dropdown = GetComponent<Dropdown>();
        }

        public void Start()
        {
            numberElementAtStart = dropdown.transform.childCount;
        }

        public void Update()
        {
            // The baseline comes from Start, so the dropdown must be closed then or the list child
            // is already counted.
            bool open = dropdown.transform.childCount > numberElementAtStart;
            if( open != dropdownOpen )
            {
                // Stopping old fades first keeps two coroutines from moving the same alpha in
                // opposite directions.
                Coroutine.KillCoroutines(fades.ToArray());
                fades.Clear();
                dropdownOpen = open;
                foreach( CanvasGroup canvasGroup in canvasGroups )
                {
                    // Null entries in the list are skipped.
                    if( canvasGroup != null )
                        fades.Add( Coroutine.RunCoroutine( Fade( dropdownOpen ? openAlpha : 1f, canvasGroup, 1f / fadeDuration ) ) );
                }
            }
        }

        /// <summary>
        /// Speed is alpha per second; fadeDuration 0.25 gives 4, so fading from 1 to 0.1 takes
        /// about 0.225 seconds.
        /// </summary>
        private IEnumerator<float> Fade( float _alphaEnd, CanvasGroup _canvasGroup, float _speed )
        {
            if( _canvasGroup.alpha != _alphaEnd )
            {
                int direction = 1;
                if( _canvasGroup.alpha > _alphaEnd )
                    direction = -1;

                while( _canvasGroup.alpha != _alphaEnd )
                {
                    float alpha = _canvasGroup.alpha + Time.deltaTime * _speed * direction;

                    // Clamping overshoot to the target lets the exact-equality loop test end.
                    if( direction == 1 && alpha > _alphaEnd || direction == -1 && alpha < _alphaEnd )
                        alpha = _alphaEnd;

                    _canvasGroup.alpha = alpha;
                    yield return Coroutine.WaitForOneFrame;
                }
            }
        }
    }
}
