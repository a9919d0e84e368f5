/*
 * One entry in the universe switch carousel: it shows a universe's icon, title, lock state and
 * best score, and it sizes itself square from the ScrollView. When selected it spawns an enlarged
 * clone under the ScrollView's selection holder and hides itself. Unlock changes noticed each
 * frame are pushed to Switch. A click either scrolls to this entry or, when the entry is already
 * selected and unlocked, confirms it.
 */
using Cores.Saves;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Menus.Switchs
{
	public class Item : MonoBehaviour
	{
		private ScrollView scrollView = null;
		private Universes.Data data = null;
		private RectTransform rectTransform = null;
		private CanvasGroup canvasGroup = null;
		private Item selectedClone = null;
		private Animator animator = null;

		[SerializeField]
		private Image image = null;
		[SerializeField]
		private TMP_Text title = null;
		[SerializeField]
		private GameObject scoreGroup = null;
		[SerializeField]
		private TMP_Text score = null;

		public Universes.Data Data { get { return data; } }

		private float size = 0f;
		public float Size
		{
			set
			{
				size = value;

				UpdateSize();
			}
		}

		public float HorizontalPosition { get { return rectTransform.localPosition.x; } }

		public void Awake()
		{
			rectTransform = GetComponent<RectTransform>();
			animator = GetComponent<Animator>();
			canvasGroup = GetComponent<CanvasGroup>();

			image.color = image.color.WithAlpha(1f);
		}

		/// <summary>
		/// Last seen Unlocked value. InitializeUniverse syncs it, so only later changes trigger the
		/// refresh in Update.
		/// </summary>
		private bool unlockedBuffer = false;
		public void Update()
		{
			if (data != null && unlockedBuffer != data.Unlocked)
			{
				unlockedBuffer = data.Unlocked;

				Switch.UpdateButtonItemSelected(data, true);
			}
		}

		public void Unlock()
		{
			animator.SetTrigger("Unlock");

			if (selectedClone != null)
				selectedClone.animator.SetTrigger("Unlock");
		}
		
		public void InitializeUniverse(Universes.Data _universe)
		{
			name = "item_" + _universe.name;
			data = _universe;
			Switch.UpdateButtonItemSelected(data, false);
			unlockedBuffer = data.Unlocked;

			UpdateIcon();
		}

		/// <summary>
		/// A positive best score sets the score text and the Highscore animator flag; locked
		/// universes hide the score group instead. With _updateSelect the clone is rebuilt so it
		/// shows the new state.
		/// </summary>
		public void UpdateIcon(bool _updateSelect = false)
        {
			image.sprite = data.Icon;
			title.text = data.Title.ToUpper();
			animator.SetBool("Locked", !data.Unlocked);
			if (data.Unlocked)
			{
				int bestScore = Manager.SaveUniverse.GetUniverseSave(data.ID).BestScore;
				if (bestScore > 0)
				{
					score.text = bestScore.ToString();
					animator.SetBool("Highscore", true);
				}
				else
					animator.SetBool("Highscore", false);
			}
			else
				scoreGroup.SetActive(false);

			if(_updateSelect)
			{
				Unselect();
				Select();
			}
		}

		public void InitializeScrollView(ScrollView _scrollView)
		{
			scrollView = _scrollView;

			size = scrollView.ItemSize;
			UpdateSize();
		}

		private void UpdateSize()
		{
			Vector2 sizeDelta = rectTransform.sizeDelta;

			sizeDelta.x = size;
			sizeDelta.y = size;

			rectTransform.sizeDelta = sizeDelta;
		}

		/// <summary>
		/// The clone copies this object as it is now, then sits centred 50 units up in the
		/// selection holder at ItemScale. This item's alpha drops to 0 only afterwards, so the
		/// clone is not copied invisible.
		/// </summary>
		public void Select()
		{
			GameObject cloneGameObject = Instantiate(gameObject);
			selectedClone = cloneGameObject.GetComponent<Item>();
			selectedClone.InitializeUniverse(data);
			cloneGameObject.transform.SetParent(scrollView.SelectItemGameObject.transform);
			RectTransform cloneRectTransform = cloneGameObject.GetComponent<RectTransform>();
			cloneRectTransform.localScale = Vector3.one * scrollView.ItemScale;
			cloneRectTransform.anchorMin = Vector2.one * .5f;
			cloneRectTransform.anchorMax = Vector2.one * .5f;
			cloneRectTransform.anchoredPosition = new Vector2(0f, 50f);
			
			selectedClone.animator.SetBool("Selected", true);

			canvasGroup.alpha = 0f;
		}

		/// <summary>
		/// Also works when there is no clone; in both cases the item becomes visible again.
		/// </summary>
		public void Unselect()
		{
			if (selectedClone != null)
			{
				Destroy(selectedClone.gameObject);
				selectedClone = null;
			}

			canvasGroup.alpha = 1f;
		}

		/// <summary>
		/// A first click on an unselected item scrolls to it. A click on the selected, unlocked
		/// item confirms it through Switch.
		/// </summary>
		public void ButtonGoTo()
		{
			if (scrollView != null)
			{
				if (scrollView.ItemSelected != this)
					scrollView.SelectItem(this);
				else if (data != null && data.Unlocked == true)
					Switch.SelectCurrentItem();
			}
		}
	}
}
