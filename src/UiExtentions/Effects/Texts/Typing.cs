/*
 * Shows the leading part of a sibling Text's content, sized by progression as a fraction of the
 * captured text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UiExtentions.Effects.Texts {

	[AddComponentMenu("Effects/Typing")]
	public class Typing : MonoBehaviour {

		[SerializeField]
		float progression;

		string textToType;
		Text text;
		float bufferProgression;

		public string TextToType {
			get { return textToType; }
			set { textToType = value; }
		}

		public void Awake () {

			text = GetComponent<Text>();

			// If not text attached to the same game object we disable this component and quit.
			if (!text) {
				this.enabled = false;
				return;
			}

			// The full string is captured once here.
			textToType = text.text;

			TypeProgression();
		}

		public void Update () {
			// Text is re-sliced only when progression changes.
			if (progression != bufferProgression) {
				TypeProgression();
			}
		}

		#region Methods
		void TypeProgression () {

			bufferProgression = progression;

			// For 9 characters at 0.5, 4.5 rounds to even, giving 4; progression must stay within
			// 0 to 1 for a valid Substring length.
			int stringLength = Mathf.RoundToInt(progression * textToType.Length);
			text.text = textToType.Substring(0, stringLength);
		}
		#endregion
	}
}
