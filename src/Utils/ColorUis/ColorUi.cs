/*
 * Tints the sprite renderers, UI graphics and texts on this GameObject with a palette colour that
 * Manager looks up through the Colors enum. With updateDuringLife set, the component registers
 * with Manager so that palette changes re-tint it. Otherwise it tints once and removes itself.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace Utils.ColorUis
{
    public class ColorUi : MonoBehaviour
	{
        #region Public Properties

        public Colors Color
		{
			get { return color; }
		}

		#endregion


		#region Public Methods

		public void Start()
		{
			// The manager is needed before SetColor, which reads the palette through it.
			manager = Manager.Instance;

			spriteRenderers = GetComponents<SpriteRenderer>();
			graphics = GetComponents<Graphic>();
			texts = GetComponents<Text>();
			textTMPs = GetComponents<TMP_Text>();

			SetColor();

			if (updateDuringLife)
			{
				manager.AddObject(this);
			}
			else
			{
				// Only this component is removed; the tint it applied stays.
				Destroy(this);
			}
		}

		public void OnDestroy()
		{
			// manager is still null if Start never ran, for example when the object is destroyed
			// before its first frame.
			if (manager != null)
			{
				manager.RemoveObject(this);
			}
		}

		public void SetColor()
		{
			Color c = manager.GetColor(color);

			foreach (SpriteRenderer s in spriteRenderers)
			{
				s.color = s.color.WithColor(c);
			}

			foreach (Graphic g in graphics)
			{
				g.color = g.color.WithColor(c);
			}

			foreach (Text t in texts)
			{
				t.color = t.color.WithColor(c);
			}

			foreach (TMP_Text t in textTMPs)
			{
				t.color = t.color.WithColor(c);
			}
		}

		#endregion


		#region Private Fields

		[SerializeField] Colors color = Colors.Elementary;
		[SerializeField] bool updateDuringLife = true;

		Manager manager = null;

		SpriteRenderer[] spriteRenderers = null;
		Graphic[] graphics = null;
		Text[] texts = null;
		TMP_Text[] textTMPs = null;

		/// <summary>
		/// Each value's number is the index of its colour in Manager's palette list.
		/// </summary>
		public enum Colors
		{
			Elementary = 0,
			SubElementary = 1,
			PrimaryColor = 2,
			SecondaryColor = 3
		}

		#endregion
	}
}
