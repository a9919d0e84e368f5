/*
 * Pins this UI element to the player's on-screen position every frame. It scales the element with
 * the parent rect's width, between scaleMin at widthMin and scaleMax at widthMax. Without a Player
 * instance it disables itself.
 */
using UnityEngine;

using Players;
using SmartUnity;

namespace Utils.Behaviours
{
    public class Bubble : MonoBehaviour
    {
        #region Public Methods

        public void Start()
        {
            player = Player.Instance;
            if (!player)
            {
                enabled = false;
                return;
            }

            // The parent must be a RectTransform, or this cast throws.
            parentRectTransform = (RectTransform)transform.parent;
        }

        public void Update()
        {
            transform.position = Camera.main.WorldToScreenPoint(player.transform.position);

            // Example: widthMin 800, widthMax 1100, parent width 950 gives a factor of 0.5, so the
            // scale is midway between scaleMin and scaleMax. The factor is clamped outside that
            // range.
            transform.localScale = Vector3.one * Mathf.Lerp(scaleMin, scaleMax, Mathf.Clamp01((parentRectTransform.rect.width - widthMin) / (widthMax - widthMin)));
        }

        #endregion


        #region Private Fields

        Player player = null;
        RectTransform parentRectTransform = null;

        [SerializeField] float widthMin = 0f;
        [SerializeField] float scaleMin = 0f;
        [SerializeField] float widthMax = 0f;
        [SerializeField] float scaleMax = 0f;

        #endregion
    }
}
