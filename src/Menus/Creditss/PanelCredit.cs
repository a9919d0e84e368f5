/*
 * A credits panel that, once Shown runs, hides itself after timeDisplay seconds or when clicked.
 * After hiding it asks its Credits menu for the next panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Menus.Creditss
{
	public class PanelCredit : MonoBehaviour
	{
		[SerializeField]
		private float timeDisplay = 2f;

		private Credits menuCredit = null;

		private Animator animator = null;
		private Button button = null;
		private CanvasGroup canvasGroup = null;

		/// <summary>
		/// Must run before Show: it caches the components, wires the click and leaves the panel
		/// inactive and fully transparent.
		/// </summary>
		public void Init(Credits _menuCredit)
		{
			animator = GetComponent<Animator>();
			button = GetComponent<Button>();
			canvasGroup = GetComponent<CanvasGroup>();

			button.onClick.AddListener(ButtonHide);

			menuCredit = _menuCredit;

			gameObject.SetActive(false);
			canvasGroup.alpha = 0f;
		}

		#region Show
		public void Show()
		{
			gameObject.SetActive(true);
		}

		public void Shown()
		{
			Invoke("Hide", timeDisplay);
			shown = true;
		}
		#endregion Show

		#region Hide
		private bool shown = false;
		private void ButtonHide()
		{
			if(shown)
				Hide();
		}

		public void Hide()
		{
			if(gameObject.activeSelf)
				animator.SetTrigger("Hide");
		}

		/// <summary>
		/// Calls NextPanel before deactivating; with a null menu it only deactivates.
		/// </summary>
		public void Hided()
		{
			if (menuCredit != null)
				menuCredit.NextPanel();

			gameObject.SetActive(false);
		}
		#endregion Hide
	}
}
