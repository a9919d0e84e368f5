/*
 * Runs a horizontal, snapping carousel of Item entries on a ScrollRect. Update recomputes spacing,
 * item scale, item size and padding whenever the canvas or viewport size changes, then drives the
 * scroll through a small state machine. Drags are left alone, a fling runs until it slows and is
 * then eased onto the selected item, and programmatic moves glide or jump to a target item.
 * OnScroll, fed by the ScrollRect, turns the normalized position into the nearest item and swaps
 * the enlarged selection clone. It raises itemSelectedChanged with a sound when that event has
 * subscribers. Update does nothing until Populate has supplied items.
 */
using Cores;
using Cores.Saves;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Menus.Switchs
{
	public class ScrollView : MonoBehaviour, IBeginDragHandler, IEndDragHandler
	{
		private RectTransform scrollRectTransform = null;
		private ScrollRect scrollRect = null;

		[SerializeField]
		private GameObject contentGameObject = null;
		private RectTransform contentRectTransform = null;
		private HorizontalLayoutGroup contentHorizontalLayoutGroup = null;

		[SerializeField]
		private GameObject selectItemGameObject = null;
		public GameObject SelectItemGameObject { get { return selectItemGameObject; } }

		[SerializeField]
		private RectTransform canvasTransform = null;

		[SerializeField]
		private float itemSize = 100f;
		public float ItemSize { get { return itemSize; } }
		/// <summary>
		/// These -1 buffers, like bufferWidth's infinity, do not match a real size, so the first
		/// Update with items lays everything out.
		/// </summary>
		private float itemSizeBuffer = -1f;

		[SerializeField]
		private float spacingSize = 150f;
		private float spacingSizeBuffer = -1f;
		private float contentWidthBuffer = -1f;
		private float contentHeightBuffer = -1f;

		[SerializeField]
		private float widthMin = 800f;
		[SerializeField]
		private float widthMax = 1100f;
		[SerializeField]
		private float spacingSizeMin = 275f;
		[SerializeField]
		private float spacingSizeMax = 350f;
		private float itemScale = 3f;
		public float ItemScale { get { return itemScale; } }
		[SerializeField]
		private float itemScaleMin = 3f;
		[SerializeField]
		private float itemScaleMax = 4f;

		private float bufferWidth = Mathf.Infinity;
		private int paddingHorizontal = -1;
		private int paddingVertical = -1;

		private Item itemSelected = null;
		public Item ItemSelected { get { return itemSelected; } }

		public delegate void ItemSelectedChanged(Item _itemSelected);
		public event ItemSelectedChanged itemSelectedChanged;

		/// <summary>
		/// Starts at Awake so Update keeps probing for the first selection.
		/// </summary>
		private ScrollTypes scrollType = ScrollTypes.Awake;
		public enum ScrollTypes
		{
			Awake,
			BeginDrag,
			EndDrag,
			StayOnItem,
			GoToItem,
			GoToItemInstant
		}

		private List<Item> items = new List<Item>();

		private Item goToItem = null;
		[SerializeField]
		private AudioClip audioClip = null;
		private AudioSource audioSource = null;
		/// <summary>
		/// Stays false for a quarter second after Awake, so selection changes in that window play
		/// no sound.
		/// </summary>
		private bool soundInited = false;

		private void SoundInited()
        {
			soundInited = true;
        }

		public void Awake()
		{
			scrollRectTransform = GetComponent<RectTransform>();
			scrollRect = GetComponent<ScrollRect>();
			contentRectTransform = contentGameObject.GetComponent<RectTransform>();
			contentHorizontalLayoutGroup = contentGameObject.GetComponent<HorizontalLayoutGroup>();
			audioSource = gameObject.AddComponent<AudioSource>();
			audioSource.clip = audioClip;
			audioSource.playOnAwake = false;

			Invoke("SoundInited", .25f);
		}

		public void Start()
		{
			scrollRect.onValueChanged.AddListener(OnScroll);
		}

		/// <summary>
		/// Change in normalized x between the last two scroll events. OnScroll sets it, and the
		/// EndDrag case reads and clears it.
		/// </summary>
		private float horizontalSpeedScroll = -1f;

		public void Update()
		{
			if (items.Count > 0)
			{
				if (canvasTransform.rect.width != bufferWidth)
				{
					bufferWidth = canvasTransform.rect.width;
					// Example: a canvas width of 950 gives normalized 0.5, so spacing 312.5 and
					// item scale 3.5. Widths outside 800 to 1100 clamp to the ends.
					float normalized = Mathf.Clamp01((bufferWidth - widthMin) / (widthMax - widthMin));

					spacingSize = Mathf.Lerp(spacingSizeMin, spacingSizeMax, normalized);
					itemScale = Mathf.Lerp(itemScaleMin, itemScaleMax, normalized);
				}

				if (itemSize != itemSizeBuffer || spacingSize != spacingSizeBuffer || scrollRectTransform.rect.width != contentWidthBuffer || scrollRectTransform.rect.height != contentHeightBuffer)
				{
					itemSizeBuffer = itemSize;
					spacingSizeBuffer = spacingSize;
					contentWidthBuffer = scrollRectTransform.rect.width;
					contentHeightBuffer = scrollRectTransform.rect.height;

					foreach(Item item in items)
					{
						item.Size = itemSize;
					}

					contentHorizontalLayoutGroup.spacing = spacingSize;

					// Example: a viewport 1000 wide with items of 100 gives padding 450, which
					// leaves room to centre the first or last item.
					paddingHorizontal = (int)((contentWidthBuffer - itemSize) / 2f);
					paddingVertical = (int)((contentHeightBuffer - itemSize) / 2f);

					contentHorizontalLayoutGroup.padding = new RectOffset(paddingHorizontal, paddingHorizontal, paddingVertical, paddingVertical);
				}

				switch (scrollType)
				{
					case ScrollTypes.Awake:
						{
							// Until something is selected, OnScroll runs here every frame, so the
							// nearest item gets picked without waiting for a scroll event.
							OnScroll(scrollRect.normalizedPosition);
							scrollPositionBuffer = scrollRect.normalizedPosition;

							if(itemSelected != null)
								scrollType = ScrollTypes.StayOnItem;
						}
						break;
					// While dragging nothing is moved, so Update does not fight the user's finger.
					case ScrollTypes.BeginDrag:
						{
						}
						break;
					case ScrollTypes.EndDrag:
						{
							// Snapping starts only once the fling has slowed to at most 4 units of
							// content per frame; until then inertia moves freely. The speed is
							// spent here, so a frame without a scroll event reads as stopped.
							if (Mathf.Abs(horizontalSpeedScroll) * contentRectTransform.rect.width <= 4f)
								scrollType = ScrollTypes.StayOnItem;
							horizontalSpeedScroll = 0f;
						}
						break;
					case ScrollTypes.StayOnItem:
						{
							// Each frame this closes a fraction 10 * deltaTime of the remaining
							// gap, about 1/6 at 60 fps, so the snap slows as it nears the item.
							scrollRect.horizontalNormalizedPosition = Mathf.Lerp(scrollRect.horizontalNormalizedPosition, GetItemPosition(itemSelected), Time.deltaTime * 10f);
						}
						break;
					case ScrollTypes.GoToItem:
						{
							if (goToItem != null)
							{
								// The state ends only once OnScroll, reacting to the movement, has
								// made goToItem the selection.
								scrollRect.horizontalNormalizedPosition = Mathf.SmoothDamp(scrollRect.horizontalNormalizedPosition, GetItemPosition(goToItem), ref autoScroolCurrentSpeed, autoScroolDuration);

								if (itemSelected == goToItem)
									scrollType = ScrollTypes.StayOnItem;
							}
							else
								scrollType = ScrollTypes.StayOnItem;
						}
						break;
					case ScrollTypes.GoToItemInstant:
						{
							if (goToItem != null)
							{
								scrollRect.horizontalNormalizedPosition = GetItemPosition(goToItem);

								if (itemSelected == goToItem)
									scrollType = ScrollTypes.StayOnItem;
							}
							else
								scrollType = ScrollTypes.StayOnItem;
						}
						break;
				}
			}
		}

		private void SoundScroll()
        {
			if(soundInited && Manager.SaveSetting.SoundEnabled)
				audioSource.PlayOneShot(audioClip);
        }

		private Vector2 scrollPositionBuffer = Vector2.zero;
		public void OnScroll(Vector2 _scrollPosition)
		{
			// Speed is a difference from the previous call, so positions must pass through here in
			// order.
			horizontalSpeedScroll = _scrollPosition.x - scrollPositionBuffer.x;
			scrollPositionBuffer = _scrollPosition;

			Item currentItemSelected = GetItemAtPosition(_scrollPosition.x);
			if (currentItemSelected != itemSelected)
			{
				if (itemSelected != null)
					itemSelected.Unselect();

				itemSelected = currentItemSelected;

				if (itemSelected != null)
					itemSelected.Select();

				// The sound plays only on a real change of item, and only when the event has a
				// subscriber.
				if (itemSelectedChanged != null)
                {
					SoundScroll();

					itemSelectedChanged(itemSelected);
				}
			}
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			scrollType = ScrollTypes.BeginDrag;
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			scrollType = ScrollTypes.EndDrag;
		}

		/// <summary>
		/// At the last item the target is null and the state is left as it was. The glide uses the
		/// shortest duration.
		/// </summary>
		public void SelectNextItem()
		{
			if (itemSelected != null)
			{
				goToItem = GetItemAtIndex(GetItemIndex(itemSelected) + 1);

				autoScroolCurrentSpeed = 0f;
				autoScroolDuration = autoScroolDurationMin;

				if (goToItem != null)
					scrollType = ScrollTypes.GoToItem;
			}
		}

		public void SelectPrevItem()
		{
			if (itemSelected != null)
			{
				goToItem = GetItemAtIndex(GetItemIndex(itemSelected) - 1);

				autoScroolCurrentSpeed = 0f;
				autoScroolDuration = autoScroolDurationMin;

				if (goToItem != null)
					scrollType = ScrollTypes.GoToItem;
			}
		}

		[SerializeField]
		private float autoScroolDurationMin = .05f;
		[SerializeField]
		private float autoScroolDurationMax = .25f;
		private float autoScroolCurrentSpeed = 0f;
		private float autoScroolDuration = 0f;

		public void SelectItem(Item _item)
		{
			int currentIndex = GetItemIndex(itemSelected);
			int newIndex = GetItemIndex(_item);

			scrollType = ScrollTypes.GoToItem;

			autoScroolCurrentSpeed = 0f;
			// Duration grows with jump distance: with 10 items, going from index 1 to 6 gives t
			// 0.5 and 0.15 seconds. With nothing selected, the current index is -1.
			autoScroolDuration = Mathf.Lerp(autoScroolDurationMin, autoScroolDurationMax, (float)Mathf.Abs(currentIndex - newIndex) / items.Count);

			goToItem = _item;
		}

		public void SelectItem(int _index)
		{
			int currentIndex = GetItemIndex(itemSelected);

			scrollType = ScrollTypes.GoToItem;

			autoScroolCurrentSpeed = 0f;
			autoScroolDuration = Mathf.Lerp(autoScroolDurationMin, autoScroolDurationMax, (float)Mathf.Abs(currentIndex - _index) / items.Count);

			// An out-of-range index leaves goToItem null, which Update turns into StayOnItem.
			goToItem = GetItemAtIndex(_index);
		}

		public void SelectItemInstant(Item _item)
		{
			scrollType = ScrollTypes.GoToItemInstant;

			goToItem = _item;
		}

		public void SelectItemInstant(int _index)
		{
			scrollType = ScrollTypes.GoToItemInstant;

			goToItem = GetItemAtIndex(_index);
		}

		private float GetItemPosition(Item _item)
		{
			// Maps an item's centre x, measured from the content's left edge, to a normalized
			// scroll position. Five items of 100 with spacing 150 and padding 450 make the content
			// 2000 wide, so index 2 at x 1000 maps to (1000 - 450 - 50) / 1000 = 0.5. Max(0.1)
			// keeps a single item from dividing by zero.
			return (_item.HorizontalPosition - paddingHorizontal - itemSize / 2f) / Mathf.Max(0.1f, contentRectTransform.rect.width - 2 * paddingHorizontal - itemSize);
		}

		private Item GetItemAtPosition(float _position)
		{
			if (items.Count > 0)
			{
				Item result = items[0];
				foreach (Item item in items)
				{
					// Keeps the item nearest in normalized position; the strict comparison keeps
					// the earlier item on a tie.
					if (Mathf.Abs(GetItemPosition(result) - _position) > Mathf.Abs(GetItemPosition(item) - _position))
						result = item;
				}

				return result;
			}
			else
				return null;
		}

		private Item GetItemAtIndex(int _index)
		{
			if (_index >= 0 && _index < items.Count)
				return items[_index];
			else
				return null;
		}

		private int GetItemIndex(Item _item)
		{
			return items.IndexOf(_item);
		}

		/// <summary>
		/// Reparents each item while keeping its local values, hands it this view for size and
		/// selection, and appends it. Repeated calls add to the list.
		/// </summary>
		public void Populate(List<Item> _items)
		{
			foreach (Item item in _items)
			{
				item.transform.SetParent(contentRectTransform, false);
				item.InitializeScrollView(this);

				items.Add(item);
			}
		}
	}
}
