/*
 * Keeps the screen orientation matched to the Android auto-rotate system setting. It checks at
 * start and each time the app regains focus, so a change the user makes outside the app is picked
 * up.
 */
using UnityEngine;

namespace Cores.Settings
{
	public class AutoRotation : MonoBehaviour
	{
		public void Start()
		{
			ToggleAutoRotation();
		}

		public void OnApplicationFocus(bool haveFocus)
		{
			if (haveFocus)
			{
				ToggleAutoRotation();
			}
		}

		public void ToggleAutoRotation()
		{
			if (DeviceAutoRotationIsOn ())
			{
				Screen.orientation = ScreenOrientation.AutoRotation;
			}
			else
			{
				Screen.orientation = ScreenOrientation.Portrait;
			}
		}

		private static bool DeviceAutoRotationIsOn()
		{
			using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				object[] args = new object[2] { currentActivity.Call<AndroidJavaObject>("getContentResolver"), "accelerometer_rotation" };
				// Settings.System.getInt reads the auto-rotate switch; only 1 allows rotation, and
				// any other value locks the app to portrait.
				return new AndroidJavaClass("android.provider.Settings$System").CallStatic<int>("getInt", args) == 1;
			}
		}
	}
}
