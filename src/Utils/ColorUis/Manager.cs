/*
 * Singleton palette for ColorUi: a list of colours indexed by ColorUi.Colors, plus the registered
 * ColorUi objects. Awake adopts DefaultColorUi's colours when one exists. SetColor stores a colour
 * and re-tints every registered object using that enum value.
 */
using System.Collections.Generic;

using SmartUnity;
using UnityEngine;


namespace Utils.ColorUis
{
	[DEPRECATEDSingleton(true)]
	public class Manager : DEPRECATEDSingletonManager<Manager, ColorUi>
	{
		#region Public Methods

		public void Awake()
		{
			base.Awake();

			DefaultColorUi defaultColorUi = DefaultColorUi.instance;
			if (defaultColorUi != null)
			{
				colors = defaultColorUi.Colors;
			}
		}

		public void SetColor(ColorUi.Colors _colorEnum, Color _color)
		{
			int index = (int)_colorEnum;
			if (index >= 0 && index < colors.Count)
			{
				colors[index] = _color;
			}
			else
			{
				colors.Insert(index, _color);
			}
			// Only registered objects are updated, meaning those with updateDuringLife set.
			foreach (ColorUi c in objects)
			{
				if (c.Color == _colorEnum)
				{
					c.SetColor();
				}
			}
		}

		public Color GetColor(ColorUi.Colors _colorEnum)
		{
			int index = (int)_colorEnum;
			if (index >= 0 && index < colors.Count)
			{
				return colors[index];
			}
			else
			{
				// Any index without an entry, including every index while the list is empty, falls
				// back to opaque white.
				return new Color(1f, 1f, 1f, 1f);
			}
		}

		#endregion


		#region Private Fields

		List<Color> colors = new List<Color>();

		#endregion
	}
}
