namespace Menus
{
    using SmartUnity.MenuManagers;
    using Universes;
    using UnityEngine;
    using UI = UnityEngine.UI;

    /// <summary> <see cref="Menu{T}"/> <see cref="BonusUniverseUnlocked"/> showing the <see cref="Universes.Data.Polaroid"/> of an unlocked universe. </summary>
    public class BonusUniverseUnlocked : Menu<BonusUniverseUnlocked>
    {
        #region Fields
        /// <summary>
        /// Set only by Initialize.
        /// </summary>
        Universes.Data universeData;
        /// <summary> <see cref="UI.Image"/> <see cref="polaroidImage"/>. </summary>
        [SerializeField]
        private UI.Image polaroidImage;
        #endregion Fields

        #region Class Methods
        /// <summary>
        /// Call from a loader's init step, once the instance exists.
        /// </summary>
        public static void Initialize(Universes.Data _universeData)
        {
            if (!instanceTyped) return;
            instanceTyped.universeData = _universeData;
            instanceTyped.polaroidImage.sprite = _universeData.Polaroid;
        }
        #endregion Class Methods
    }
}
