/*
 * Lets other code drive the glitch through the Glitch and Intensity properties, which are copied
 * into the shared material on each tick.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UiExtentions.Effects.Glitches {

	[AddComponentMenu("Effects/ScriptedGlitch")]
	public class ScriptedGlitch : Glitch {

		[SerializeField]
		bool glitch;
		[SerializeField]
		float intensity = 0.08f;


		#region GetSet
		public bool Glitch {
			get { return glitch; }
			set { glitch = value; }
		}

		public float Intensity {
			get { return intensity; }
			set { intensity = value; }
		}
		#endregion
		

		#region Methodes
		/// <summary>
		/// Property changes show only at the next tick, not at once.
		/// </summary>
		protected override void UpdateGlitch () {
			if(glitch) {
				material.SetFloat("_Glitch", 1f);
				material.SetFloat("_Intensity", intensity);
			}
			else {
				material.SetFloat("_Glitch", 0f);
			}
		}
		#endregion
	}
}
