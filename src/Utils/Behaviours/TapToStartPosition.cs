/*
 * Repositions a UI element from its own width each time that width changes. When the element is
 * wider than switchWidthMax, it gets a bottom-centre pivot at the anchor. Otherwise it is centred
 * and raised by a fraction of the parent's height, blended between heightPercentMin and
 * heightPercentMax by how far the width lies between the two switch widths.
 */
using UnityEngine;

namespace Utils.Behaviours {
    public class TapToStartPosition : MonoBehaviour {
        [SerializeField]
        private int switchWidthMin;
        [SerializeField]
        private int switchWidthMax;

        [SerializeField]
        [Range(0f, 1f)]
        private float heightPercentMin;
        [SerializeField]
        [Range(0f, 1f)]
        private float heightPercentMax;

        private RectTransform rectTransform;
        private RectTransform rectTransformParent;

        /// <summary>
        /// Starts at infinity so the first Update always differs from the real width and applies a
        /// layout.
        /// </summary>
        private float bufferWidth = float.PositiveInfinity;

        public void Start() {
            rectTransform = (RectTransform) transform;
            rectTransformParent = (RectTransform) transform.parent;
        }

        public void Update() {
            if (rectTransform.rect.width != bufferWidth) {
                bufferWidth = rectTransform.rect.width;
                if (bufferWidth > switchWidthMax) {
                    rectTransform.pivot = new Vector2(0.5f, 0f);
                    rectTransform.anchoredPosition = new Vector2(0f, 0f);
                }
                else {
                    rectTransform.pivot = new Vector2(0.5f, 0.5f);
                    // With switchWidthMin 400, switchWidthMax 800 and width 600, t is 0.5, so the
                    // offset is the parent height times the midpoint of the two percents;
                    // Mathf.Lerp clamps t, so any width under 400 uses heightPercentMin.
                    rectTransform.anchoredPosition = new Vector2(
                            0f,
                            rectTransformParent.rect.height *
                            Mathf.Lerp(
                                    heightPercentMin,
                                    heightPercentMax,
                                    (bufferWidth - switchWidthMin) / (switchWidthMax - switchWidthMin)
                            )
                    );
                }
            }
        }

        public void Reset() {
        }
    }
}
