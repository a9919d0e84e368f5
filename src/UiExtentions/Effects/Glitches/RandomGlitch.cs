/*
 * On each tick, switches the glitch on with a random intensity, or off, by chance.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UiExtentions.Effects.Glitches {

	[AddComponentMenu("Effects/RandomGlitch")]
	public class RandomGlitch : Glitch {

		[SerializeField]
		float probability = 0.016f;
		[SerializeField]
		Vector2 intensity = new Vector2(0.16f, 0.32f);


		protected override void UpdateGlitch () {
			// At 0.016, about one tick in 62 glitches.
			if(Random.value < probability) {
				material.SetFloat("_Glitch", 1f);
				material.SetFloat("_Intensity", Random.Range(intensity.x, intensity.y));
			}
			else {
				material.SetFloat("_Glitch", 0f);
			}
		}
	}
}
