using UnityEngine;

namespace Controllers
{
    /// <summary>
    /// Two thumbs: holding the left half of the screen turns left, the right half turns right, and
    /// touching both halves fires the power.
    /// </summary>
    public class TwoFinger : Controller
    {
        private bool pressed;
        private bool began;
        private bool both;
        private bool power;
        private float rotation;
        private float velocity;

        public void Update()
        {
            bool left = false;
            bool right = false;
            for (int i = 0; i < Input.touchCount; i++)
            {
                if (Input.GetTouch(i).position.x < Screen.width * 0.5f)
                    left = true;
                else
                    right = true;
            }

            began = (left || right) && !pressed;
            pressed = left || right;
            power = left && right && !both;
            both = left && right;
            rotation = Mathf.SmoothDamp(rotation, (right ? 1f : 0f) - (left ? 1f : 0f), ref velocity, ControllerSetting.SmoothTime);
        }

        protected override bool AbstractStartGame() => began;
        // Values under MinValue count as none, so the smoothing tail ends.
        protected override float AbstractCharacterRotation() => Mathf.Abs(rotation) < ControllerSetting.MinValue ? 0f : rotation;
        protected override bool AbstractCharacterPower() => power;
        protected override bool AbstractScrollSelectionNext() => Input.GetKeyUp(KeyCode.RightArrow);
        protected override bool AbstractScrollSelectionPrev() => Input.GetKeyUp(KeyCode.LeftArrow);
        protected override bool AbstractClickEgg() => began;
        protected override bool AbstractButtonBack() => Input.GetKeyUp(KeyCode.Escape);
        protected override ControllerTypes AbstractControllerType() => ControllerTypes.TwoFinger;
    }
}
