/*
 * Gives an object and its children one shared glitch material and refreshes its shader parameters
 * at random intervals. Start builds the material and assigns it to every sprite renderer, graphic
 * and text underneath, inactive ones included; each Update tick then sets the shared random seed
 * and colour flag before calling the subclass's UpdateGlitch.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UiExtentions.Effects.Glitches {

	public abstract class Glitch : MonoBehaviour {

		[SerializeField]
		Vector2 interval = new Vector2(0.08f, 0.24f);
		[SerializeField]
		bool colored = true;

		float intervalNextStartAt;

		protected Material material;

		SpriteRenderer[] spriteRenderers;
		Graphic[] graphics;
		Text[] texts;

		#region GetSet
		public Vector2 Interval {
			get { return interval; }
			set { interval = value; }
		}

		public bool Colored {
			get { return colored; }
			set { colored = value; }
		}
		#endregion


		#region Unity's Methodes

		public void Start () {

			// One material serves all children, so each parameter set below affects all of them
			// together.
			material = new Material(Shader.Find("Specials/Glitch"));

			spriteRenderers = GetComponentsInChildren<SpriteRenderer>(true);
			graphics = GetComponentsInChildren<Graphic>(true);
			texts = GetComponentsInChildren<Text>(true);

			for (int i = 0; i < spriteRenderers.Length; i++) {
				spriteRenderers[i].material = material;
			}

			for (int i = 0; i < graphics.Length; i++) {
				graphics[i].material = material;
			}

			for (int i = 0; i < texts.Length; i++) {
				texts[i].material = material;
			}
		}

		public void OnDestroy () {
			// The material is this component's own, so it goes with it.
			Destroy(material);
		}

		public void Update () {
			// intervalNextStartAt starts at zero, so the first Update always ticks.
			if (intervalNextStartAt <= Time.time) {

				// With the default 0.08 to 0.24, ticks come every 80 to 240 milliseconds.
				intervalNextStartAt = Time.time + Random.Range(interval.x, interval.y);

				material.SetFloat("_IntervalRandom", Random.value * 1000.0f);

				if(colored) {
					material.SetFloat("_Colored", 1f);
				}
				else {
					material.SetFloat("_Colored", 0f);
				}

				UpdateGlitch();
			}
		}

		#endregion

		#region Methodes
		protected abstract void UpdateGlitch ();
		#endregion
	}
}
