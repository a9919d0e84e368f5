/*
 * Scales a UI rect so its height follows Scale while its width grows less the wider the rect is,
 * keeping the visual growth even across aspect ratios. It recomputes only when the aspect ratio or
 * Scale changes, and it also runs in edit mode.
 */
using UnityEngine;


namespace Globals
{
    [ExecuteInEditMode]
    public class ProportionalScale : MonoBehaviour
    {
        #region Public Properties

        public float Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        #endregion


        #region Public Methods

        public void Start()
        {
            rectTransform = GetComponent<RectTransform>();
            if (rectTransform == null)
            {
                // Without a RectTransform, Update would dereference null each frame, so the
                // component turns itself off.
                enabled = false;
            }
        }

        public void Update()
        {
            ratio = rectTransform.rect.width / rectTransform.rect.height;

            // The buffers skip rewriting localScale on frames where neither input changed.
            if (ratioBuffer != ratio || scaleBuffer != scale)
            {
                ratioBuffer = ratio;
                scaleBuffer = scale;

                // Example: scale 1.2 on a 200×100 rect gives ratio 2, so x = 1 + 0.2 / 2 = 1.1 and
                // y = 1.2.
                rectTransform.localScale = new Vector3(1f + (scale - 1f) / ratio, scale, 1f);
            }
        }

        #endregion


        #region Private Fields

        RectTransform rectTransform = null;

        float ratio = 1f;
        float ratioBuffer = 1f;

        [SerializeField] float scale = 1f;
        float scaleBuffer = 1f;

        #endregion
    }
}
