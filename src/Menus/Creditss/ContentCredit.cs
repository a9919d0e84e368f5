/*
 * Keeps a credits content rect sized to its parent every frame, in the editor as well as at
 * runtime.
 */
using UnityEngine;

namespace Menus.Creditss
{
	[ExecuteInEditMode]
	public class ContentCredit : MonoBehaviour
	{
		private RectTransform rectTransform = null;
		private RectTransform rectTransformParent = null;

		public void Awake()
		{
			rectTransform = GetComponent<RectTransform>();
			rectTransformParent = transform.parent.GetComponent<RectTransform>();
		}

		/// <summary>
		/// Height blends by parent aspect: the taller the parent relative to its width, the nearer
		/// heightMin, then scaled by 0.95.
		/// </summary>
		public void LateUpdate()
		{
			// Example: a parent 2000 wide and 1000 high gives heightMin 340, heightMax 660,
			// normalized 0.25 and height 580 * 0.95 = 551. Because Mathf.Lerp clamps, any aspect
			// of 2 or more yields heightMin.
			float heightMin = rectTransformParent.rect.height - rectTransformParent.rect.width * .33f;
			float heightMax = rectTransformParent.rect.height * .66f;
			float normalized = rectTransformParent.rect.height / rectTransformParent.rect.width;
			normalized /= 2f;

			rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0f, Mathf.Lerp(heightMax, heightMin, normalized) * .95f);

			// Portrait takes the full parent width. Landscape gets a centred column as wide as the
			// parent is high, e.g. 2000 by 1000 gives an inset of 500 and a width of 1000.
			if (rectTransformParent.rect.height >= rectTransformParent.rect.width)
				rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0f, rectTransformParent.rect.width);
			else
				rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, (rectTransformParent.rect.width - rectTransformParent.rect.height) / 2f, rectTransformParent.rect.height);
		}
	}
}
