/*
 * Holds developer capture options as static state: an extra camera margin, a background color and
 * a sphere color, each set from a dropdown index. The dropdown lists are built from the enum names
 * in declaration order, so a selected index casts straight back to the matching enum value. The
 * margin is pushed to the game camera as soon as it is set. The background is only stored until
 * ApplyBackground is called, and the sphere color is read on demand through SphereColor.
 */
using Cores.Cameras;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Cores.Settings
{
	public class DevCapture
	{
		public enum ExtraMarginTypes
		{
			Default,
			Small,
			Medium,
			Large,
		}

		static float extraMargin;

		static ExtraMarginTypes extraMarginType;
		public static float ExtraMargin
		{
			get
			{
				return extraMargin;
			}
		}
		public static ExtraMarginTypes ExtraMarginType
		{
			get
			{
				return extraMarginType;
			}
		}
		/// <summary>
		/// Example: index 2 gives Medium and a factor of 0.2. An index outside the enum keeps the
		/// raw cast value in extraMarginType but falls through to a margin of 0.
		/// </summary>
		public static void SetExtraMargin(int _value)
		{
			extraMarginType = (ExtraMarginTypes)_value;

			switch (extraMarginType)
			{
				case ExtraMarginTypes.Small:
					extraMargin = 0.1f;
					break;
				case ExtraMarginTypes.Medium:
					extraMargin = 0.2f;
					break;
				case ExtraMarginTypes.Large:
					extraMargin = 0.3f;
					break;
				case ExtraMarginTypes.Default:
				default:
					extraMargin = 0f;
					break;
			}

			Manager.GetManagedCamera<CameraGame>(Manager.Modes.Game).MarginExtraFactor =
			extraMargin;
		}
		public static List<Dropdown.OptionData> ExtraMarginDropdownList
		{
			get
			{
				List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
				foreach (string name in Enum.GetNames(typeof(ExtraMarginTypes)))
				{
					options.Add(new Dropdown.OptionData(name));
				}

				return options;
			}
		}


		public enum CaptureColorTypes
		{
			Default,
			Green,
			Blue,
			Red,
			Magenta,
			Yellow,
		}
		public static CaptureColorTypes BackgroundColorType { get { return backgroundColorType; } }
		public static void SetBackgroundType(int _value) { backgroundColorType = (CaptureColorTypes)_value; }

		public static List<Dropdown.OptionData> CaptureColorDropdownList
		{
			get
			{
				List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
				foreach (string name in Enum.GetNames(typeof(CaptureColorTypes)))
				{
					options.Add(new Dropdown.OptionData(name));
				}

				return options;
			}
		}

		static CaptureColorTypes backgroundColorType;
		/// <summary>
		/// Default restores the skybox, and each listed color switches to a solid fill. A value
		/// outside the enum still sets SolidColor but leaves the previous backgroundColor, because
		/// the inner switch has no default.
		/// </summary>
		internal static void ApplyBackground()
		{
			if (backgroundColorType == CaptureColorTypes.Default)
			{
				Manager.Camera.clearFlags = CameraClearFlags.Skybox;
			}
			else
			{
				Manager.Camera.clearFlags = CameraClearFlags.SolidColor;
				switch (backgroundColorType)
				{
					case CaptureColorTypes.Green:
						Manager.Camera.backgroundColor = Color.green;
						break;
					case CaptureColorTypes.Blue:
						Manager.Camera.backgroundColor = Color.blue;
						break;
					case CaptureColorTypes.Red:
						Manager.Camera.backgroundColor = Color.red;
						break;
					case CaptureColorTypes.Magenta:
						Manager.Camera.backgroundColor = Color.magenta;
						break;
					case CaptureColorTypes.Yellow:
						Manager.Camera.backgroundColor = Color.yellow;
						break;
				}
			}
		}

		static CaptureColorTypes sphereColorType;
		public static CaptureColorTypes SphereColorType { get { return sphereColorType; } }
		/// <summary>
		/// True for every color except Default, so Default also means sphere capture is off.
		/// </summary>
		public static bool SphereCapture { get { return sphereColorType != CaptureColorTypes.Default; } }
		public static void SetSphereType(int _value) { sphereColorType = (CaptureColorTypes)_value; }
		/// <summary>
		/// Default and any unlisted value return white.
		/// </summary>
		public static Color SphereColor()
		{
			switch (sphereColorType)
			{
				case CaptureColorTypes.Green:
					return Color.green;
				case CaptureColorTypes.Blue:
					return Color.blue;
				case CaptureColorTypes.Red:
					return Color.red;
				case CaptureColorTypes.Magenta:
					return Color.magenta;
				case CaptureColorTypes.Yellow:
					return Color.yellow;
				default:
					return Color.white;
			}
		}
	}
}
