/*
 * Computes screen density, a phone-or-tablet flag and a hardware quality tier once, before the
 * first scene loads, and exposes them as static read-only values.
 */
using UnityEngine;

namespace Cores.Settings
{
	public class Device
	{
		const float fallbackDpi = 160f;

		static float dpi = fallbackDpi;
		static bool phoneOrTablet = true;


		public static float Dpi { get { return dpi; } }
		public static bool Phone { get { return phoneOrTablet; } }
		static HardwareDetectionData.Quality quality;
		public static HardwareDetectionData.Quality Quality { get { return quality; } }

		[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
		static void OnBeforeSceneLoad()
		{
			dpi = Screen.dpi == 0 ? fallbackDpi : Screen.dpi;
			if (DeviceDiagonalSizeInInches() > 6.5f)
			{
				phoneOrTablet = false;
			}


			HardwareDetectionData.Load();
			quality = HardwareDetectionData.Qualities[0];
			// Scans from the last entry down, so later tiers take priority; if none match, entry 0
			// stays selected.
			for (int i = HardwareDetectionData.Qualities.Count - 1; i >= 0; --i)
			{
				if (HardwareDetectionData.Qualities[i].Match())
				{
					quality = HardwareDetectionData.Qualities[i];
					return;
				}
			}
		}

		public static float DeviceDiagonalSizeInInches()
		{
			// For example, 1080x1920 at 440 dpi gives about 2.45 by 4.36 inches, a diagonal near
			// 5.0 inches, so the device stays a phone.
			float screenWidth = Screen.width / dpi;
			float screenHeight = Screen.height / dpi;
			return Mathf.Sqrt(Mathf.Pow(screenWidth, 2) + Mathf.Pow(screenHeight, 2));
		}
	}
}
