/*
 * Lets other code set the opacity of this background menu through a static call, which writes to a
 * CanvasGroup on the live instance.
 */
namespace Menus 
{
    using Cores;
    using Cores.Socials;
    using SmartLanguages;
    using SmartUnity; 
    using SmartUnity.MenuManagers;
    using Sirenix.OdinInspector;
    using TMPro;
    using UnityEngine;

    /// <summary> <see cref="Menu{T}"/> <see cref="DeathBackground"/> background behind the <see cref="Death"/> menu. </summary>
    public class DeathBackground : Menu<DeathBackground>
    {
        #region Fields
        [SerializeField]
        private CanvasGroup backgroundCanvasGroup;
        #endregion Fields

        #region Class Methods
        public static void BackgroundAlphaSwap(float _value)
        {
            // Does nothing when no instance is loaded, so callers need not check first.
            if (!instanceTyped) return;
            // CanvasGroup alpha ranges from 0, fully transparent, to 1, fully opaque.
            instanceTyped.backgroundCanvasGroup.alpha = _value;
        }
        #endregion Class Methods
    }
}
