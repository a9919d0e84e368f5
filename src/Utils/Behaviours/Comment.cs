/*
 * Shows a pop-up text label that stays hidden until Display is called and is hidden again by
 * EndAnimation. Display sets the text, colour and unit scale, places the object at the screen
 * position of a world point, and fires an animator trigger chosen by the comment type. For
 * Highscore, SpeedUp and SpeedUpBonus it also starts an iTween value tween over 0.25 s toward the
 * screen point of the world origin, and iTween feeds each step to HighscoreCenterOnUpdate. The
 * activate flag is true from Display until EndAnimation.
 */
using Cores;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Utils.Behaviours {
    public class Comment : MonoBehaviour {
        public enum CommentTypes {
            Multiplicator,
            Egg,
            Highscore,
            SpeedUp,
            SpeedUpBonus
        }

        [SerializeField]
        private TMP_Text  text;
        [SerializeField]
        private Animator animator;

        /// <summary>
        /// Set by Display and cleared by EndAnimation; it can be read but not written through
        /// Activate.
        /// </summary>
        private bool      activate;
        public  bool      Activate { get { return activate; } }


        /// <summary>
        /// Hides the label so it appears only when Display is called.
        /// </summary>
        public void Awake() {
            gameObject.SetActive(false);
        }

        public void Display(string _text, Vector3 _position, Color _color, CommentTypes _commentType) {
            activate = true;
            gameObject.SetActive(true);

            this.text.text = _text;
            this.text.color = _color;
            transform.localScale = Vector3.one;
            // The transform position is set in screen pixels converted from the world point by
            // Camera.main.
            transform.position = Camera.main.WorldToScreenPoint(_position);

            switch (_commentType) {
                // Egg uses the same trigger as Multiplicator and gets no movement tween, so it
                // stays at the screen point set above.
                case CommentTypes.Egg:
                case CommentTypes.Multiplicator:
                    animator.SetTrigger("Multiplicator");
                    break;
                case CommentTypes.Highscore:
                    animator.SetTrigger("Highscore");
                    // Moves from the current screen position to the screen position of the world
                    // origin in 0.25 s; easeInBack pulls slightly backwards before speeding toward
                    // the target. The onupdate string must match HighscoreCenterOnUpdate, because
                    // iTween calls that method by name.
                    iTween.ValueTo(
                            gameObject,
                            iTween.Hash(
                                "from",
                                transform.position,
                                "to",
                                Camera.main.WorldToScreenPoint(Vector3.zero),
                                "time",
                                0.25f,
                                "easetype",
                                iTween.EaseType.easeInBack,
                                "onupdate",
                                "HighscoreCenterOnUpdate"
                            )
                    );
                    break;
                case CommentTypes.SpeedUp:
                    // Same centring tween as Highscore, only the animator trigger differs.
                    animator.SetTrigger("SpeedUp");
                    iTween.ValueTo(
                            gameObject,
                            iTween.Hash(
                                    "from",
                                    transform.position,
                                    "to",
                                    Camera.main.WorldToScreenPoint(Vector3.zero),
                                    "time",
                                    0.25f,
                                    "easetype",
                                    iTween.EaseType.easeInBack,
                                    "onupdate",
                                    "HighscoreCenterOnUpdate"
                            )
                    );
                    break;
                case CommentTypes.SpeedUpBonus:
                    // Same centring tween again, with the SpeedUpBonus trigger.
                    animator.SetTrigger("SpeedUpBonus");
                    iTween.ValueTo(
                            gameObject,
                            iTween.Hash(
                                    "from",
                                    transform.position,
                                    "to",
                                    Camera.main.WorldToScreenPoint(Vector3.zero),
                                    "time",
                                    0.25f,
                                    "easetype",
                                    iTween.EaseType.easeInBack,
                                    "onupdate",
                                    "HighscoreCenterOnUpdate"
                            )
                    );
                    break;
            }
        }

        /// <summary>
        /// Receives each interpolated Vector3 from iTween; it is found by name, so renaming it
        /// stops the label from moving.
        /// </summary>
        private void HighscoreCenterOnUpdate(Vector3 _position) {
            transform.position = _position;
        }

        /// <summary>
        /// Display never hides the label itself, so this call is what ends a showing and resets
        /// Activate.
        /// </summary>
        public void EndAnimation() {
            activate = false;
            gameObject.SetActive(false);
        }
    }
}
