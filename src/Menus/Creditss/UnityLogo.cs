/*
 * Picks the light or dark logo sprite for this Image from the current universe's setting when it
 * awakes.
 */
using Cores;
using SmartUnity;
using UnityEngine;
using UnityEngine.UI;

namespace Menus.Creditss
{
	public class UnityLogo : MonoBehaviour
	{
		protected Image image = null;

		[SerializeField]
		private Sprite unityLogoDark = null;
		[SerializeField]
		private Sprite unityLogoLight = null;

		public void Awake()
		{
			image = GetComponent<Image>();

			// Any other value keeps the sprite already on the Image.
			switch(Core.Instance.CurrentUniverse.UniversData.UiUnityLogo)
			{
				case Universes.Universe.UnityLogoType.Light:
					image.sprite = unityLogoLight;
					break;
				case Universes.Universe.UnityLogoType.Dark:
					image.sprite = unityLogoDark;
					break;
			}
		}
	}
}
