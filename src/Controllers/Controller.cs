/*
 * Defines the input contract as an abstract singleton component: each concrete controller supplies
 * the protected Abstract* overrides, and game code reads input only through the matching static
 * methods, which forward to whichever instance is current. The object survives scene loads.
 * ControllerList.SwitchToController replaces it by destroying the current GameObject through
 * DestroyInstanceGameObject and instantiating the first entry of its list.
 */
using UnityEngine;
using SmartUnity;

namespace Controllers
{
    // ===========================
    public abstract class Controller : MonoBehaviorSingle<Controller>
    {
        protected abstract bool AbstractStartGame();                // Start the game when game is in Menu
        protected abstract float AbstractCharacterRotation();       // Character Rotate
        protected abstract bool AbstractCharacterPower();           // Sparkle Right and Left
        protected abstract bool AbstractScrollSelectionNext();
        protected abstract bool AbstractScrollSelectionPrev();
        protected abstract bool AbstractClickEgg();
        protected abstract bool AbstractButtonBack();
        protected abstract ControllerTypes AbstractControllerType();

        // Enum
        public enum ControllerTypes { OneFinger, TwoFinger }

        // METHODE UNITY
        public void Awake()
        {
            // Awake is declared without override, so the base setup runs only because of this
            // explicit call.
            base.Awake();

            // Keeps the controller alive across scene loads; it goes away only through
            // DestroyInstanceGameObject.
            DontDestroyOnLoad(gameObject);
        }

        public static void DestroyInstanceGameObject()
        {
            Destroy(instance.gameObject);
        }

        public static bool StartGame()
        {
            return instance.AbstractStartGame();
        }

        public static float CharacterRotation()
        {
            return instance.AbstractCharacterRotation();
        }

        public static bool CharacterPower()
        {
            return instance.AbstractCharacterPower();
        }

        public static bool ScrollSelectionNext()
        {
            return instance.AbstractScrollSelectionNext();
        }

        public static bool ScrollSelectionPrev()
        {
            return instance.AbstractScrollSelectionPrev();
        }

        public static bool ClickEgg()
        {
            return instance.AbstractClickEgg();
        }

        public static bool ButtonBack()
        {
            return instance.AbstractButtonBack();
        }

        public static ControllerTypes ControllerType()
        {
            // Tells callers whether the current controller is the one-finger or two-finger kind.
            return instance.AbstractControllerType();
        }
    }
}
