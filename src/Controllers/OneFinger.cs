using UnityEngine;

namespace Controllers
{
    /// <summary>
    /// One finger anywhere on the screen: a horizontal swipe from where it touched steers, a short
    /// tap without a swipe fires the power.
    /// </summary>
    public class OneFinger : Controller
    {
        [SerializeField]
        private float tapDuration = 0.2f;

        private bool pressed;
        private bool began;
        private bool swiped;
        private bool tap;
        private float pressDuration;
        private float anchor;
        private float rotation;

        public void Update()
        {
            bool held = Input.touchCount > 0;
            began = held && !pressed;
            tap = !held && pressed && !swiped && pressDuration < tapDuration;
            pressed = held;
            rotation = 0;
            if (!held)
                return;

            // ZoneSize is in inches: a swipe that long turns fully.
            float x = Input.GetTouch(0).position.x;
            float zone = ControllerSetting.ZoneSize * Cores.Settings.Device.Dpi;
            if (began)
            {
                anchor = x;
                swiped = false;
                pressDuration = 0;
            }
            pressDuration += Time.unscaledDeltaTime;

            // The anchor follows a finger past the zone, so swiping back answers at once.
            anchor = Mathf.Max(x - zone, Mathf.Min(x + zone, anchor));
            float raw = (x - anchor) / zone;
            float abs = Mathf.Abs(raw);
            if (abs < ControllerSetting.DeadZoneMin)
            {
                // Inside the dead zone the anchor is drawn to a resting finger.
                anchor = Mathf.Lerp(anchor, x, ControllerSetting.DeadZoneFactorGravity * Time.unscaledDeltaTime);
            }
            else
            {
                swiped = true;
                // Between the dead zone bounds the value ramps from 0 up to the raw value.
                rotation = abs < ControllerSetting.DeadZoneMax ? raw * (abs - ControllerSetting.DeadZoneMin) / (ControllerSetting.DeadZoneMax - ControllerSetting.DeadZoneMin) : raw;
            }
        }

        protected override bool AbstractStartGame() => began;
        protected override float AbstractCharacterRotation() => rotation;
        protected override bool AbstractCharacterPower() => tap;
        protected override bool AbstractScrollSelectionNext() => Input.GetKeyUp(KeyCode.RightArrow);
        protected override bool AbstractScrollSelectionPrev() => Input.GetKeyUp(KeyCode.LeftArrow);
        protected override bool AbstractClickEgg() => began;
        protected override bool AbstractButtonBack() => Input.GetKeyUp(KeyCode.Escape);
        protected override ControllerTypes AbstractControllerType() => ControllerTypes.OneFinger;
    }
}
