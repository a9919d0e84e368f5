/*
 * Runs the egg-opening screen: Update accepts taps only while the OpenEgg menu reports
 * PlayerWantOpen, at least clickBuffer seconds apart and before the egg is open. The first two
 * accepted taps crack the shell, and the third plays the break and spawns the explosion effect. It
 * then hides the egg mesh, tells the menu, and starts a 1.5 s auto-continue timer. Between taps
 * the egg wobbles at random. ButtonContinue, pressed or fired by that timer, cancels the timer and
 * hands the click callback to OpenEgg.Finish.
 */
using Controllers;
using Cores;
using Cores.Saves;
using SmartUnity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Menus.OpenEggs
{
	public class Egg : MonoBehaviour
	{
		private Core core = null;

		[SerializeField]
		private OpenEgg menuOpenEgg = null;

		/// <summary>
		/// Taps closer than clickBuffer seconds apart are ignored, and idle wobbles wait for the
		/// same gap.
		/// </summary>
		private float clickLast = -1f;
		[SerializeField]
		private float clickBuffer = .5f;
		/// <summary>
		/// Counts accepted taps and is never reset; eggOpened is what blocks taps after the third.
		/// </summary>
		private int clickNumber = 0;

		/// <summary>
		/// Starting at -1 lets the first wobble check pass as soon as Time.time exceeds zero.
		/// </summary>
		private float randomMoveLast = -1f;
		[SerializeField]
		private float randomMoveBuffer = 1f;
		[SerializeField, Range(0, 100)]
		private float randomMovePercent = 33f;

		[SerializeField]
		private GameObject groundCollider = null;
		[SerializeField]
		private SpriteRenderer sprite = null;
		[SerializeField]
		private Transform explosionCenter = null;
		/// <summary>
		/// Read by Explosion.PostSplit as the origin of the force pushing the pieces apart.
		/// </summary>
		public Vector3 ExplosionCenter { get { return explosionCenter.position; } }
		private List<GameObject> pieces = new List<GameObject>();

		private Animator animator = null;

		[SerializeField]
		private GameObject egg = null;
		/// <summary>
		/// Taken from Renderer.material, which gives this renderer its own material instance, so
		/// the crack flags change only this egg.
		/// </summary>
		private Material eggMaterial = null;

		[SerializeField]
		private Camera camera = null;

		[SerializeField]
		private GameObject shinyFx = null;
		private Animator fxAnimator = null;
		[SerializeField]
		private GameObject explosionFx = null;
		public GameObject ExplosionFx { get { return explosionFx; } }
		[SerializeField]
		private GameObject audioGameObject = null;

		private bool eggOpened = false;
		/// <summary>
		/// Kept so ButtonContinue can stop the pending auto-continue when the player presses first.
		/// </summary>
		private CoroutineHandle autoContinueCoroutineHandle = default;

		public void Awake()
		{
			animator = GetComponent<Animator>();
			core = Core.Instance;

			// Sound is read once here, so a setting changed later does not affect this egg.
			audioGameObject.SetActive(Manager.SaveSetting.SoundEnabled);
		}

		public void Start()
		{
			Renderer eggRenderer = egg.GetComponent<Renderer>();
			if (eggRenderer)
				eggMaterial = eggRenderer.material;

			fxAnimator = shinyFx.GetComponent<Animator>();
		}

		public void Update()
		{
			if (menuOpenEgg.PlayerWantOpen == true && Controller.ClickEgg() == true && clickLast + clickBuffer < Time.time && eggOpened == false)
			{
				menuOpenEgg.TouchScreen();

				clickLast = Time.time;
				clickNumber++;
				// The third accepted tap opens the egg; the first two alternate crack textures.
				if (clickNumber < 3)
				{
					if (Manager.SaveSetting.VibratorEnabled)
						IOSNative.StartHapticFeedback(HapticFeedbackTypes.MEDIUM);

					// Yields Hit0 then Hit1 for the two taps before opening.
					animator.SetTrigger("Hit" + (clickNumber - 1) % 4);

					if (clickNumber == 1)
					{
						eggMaterial.SetInt("_CrackA", 1);
						eggMaterial.SetInt("_CrackB", 0);
					}
					else
					{
						eggMaterial.SetInt("_CrackA", 0);
						eggMaterial.SetInt("_CrackB", 1);
					}
				}
				else
				{
					if (Manager.SaveSetting.VibratorEnabled)
						IOSNative.StartHapticFeedback(HapticFeedbackTypes.HEAVY);
					
					// Set first so no later frame can re-enter either branch.
					eggOpened = true;

					animator.SetTrigger("Broke");
					// The world position is kept while reparenting, then overwritten with a fixed
					// world point and scale.
					shinyFx.transform.SetParent(sprite.transform, true);
					shinyFx.transform.position = new Vector3(0f, -1f, 10f);
					shinyFx.transform.localScale = new Vector3(10f, 10f, 10f);

					GameObject explosionFxInstance = Instantiate(explosionFx);
					// The spawned effect is parented to the egg, then its world position is fixed
					// just above the origin.
					explosionFxInstance.transform.SetParent(transform, false);
					explosionFxInstance.transform.position = new Vector3(0f, .5f, 0f);

					eggMaterial.SetInt("_CrackA", 0);
					eggMaterial.SetInt("_CrackB", 0);
					egg.SetActive(false);

					menuOpenEgg.EggOpened();

					if (fxAnimator) fxAnimator.SetTrigger("EggOpened");

					// Continues on its own after 1.5 s unless the player presses continue first;
					// ButtonContinue stops this coroutine.
					autoContinueCoroutineHandle = SmartUnity.Coroutine.RunCoroutine(AutoContinue(1.5f));
				}
			}
			else if (eggOpened == false && clickLast + clickBuffer < Time.time && randomMoveLast + randomMoveBuffer < Time.time)
			{
				// Stamped before the roll, so a missed chance still waits the full
				// randomMoveBuffer.
				randomMoveLast = Time.time;
				// Each wobble check, at most once per randomMoveBuffer seconds, fires with
				// randomMovePercent chance and picks Move0 or Move1.
				if (Random.Range(0f, 100f) <= randomMovePercent)
				{
					if (Manager.SaveSetting.VibratorEnabled)
						IOSNative.StartHapticFeedback(HapticFeedbackTypes.LIGHT);

					animator.SetTrigger("Move" + Random.Range(0, 2));
				}
			}
		}

		/// <summary>
		/// Filled by Explosion.PostSplit with the split fragments.
		/// </summary>
		public void AddPieces(GameObject[] _gameObjects)
		{
			pieces.AddRange(_gameObjects);
		}

		public void ButtonContinue()
		{
			EventSystemManager.Click(_callback =>
			{
				// Stopping the timer here keeps a manual press from being followed by a second
				// Finish from AutoContinue.
				SmartUnity.Coroutine.KillCoroutines(autoContinueCoroutineHandle);

				animator.SetTrigger("Finish");
				if (fxAnimator) fxAnimator.SetTrigger("Finish");

				menuOpenEgg.Finish(_callback);
			}, 0f);
		}

		/// <summary>
		/// Yields a SmartUnity wait and then runs the same path as the button.
		/// </summary>
		private IEnumerator<float> AutoContinue(float _delay)
		{
			yield return SmartUnity.Coroutine.WaitForSeconds(_delay);
			ButtonContinue();
		}
	}
}
