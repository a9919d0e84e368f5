/*
 * Snowman power: each activation drops a snowman prop at the tail segment and shrinks the player
 * by removePartFactor growth steps. Start sets the inherited power fields as already started and
 * ended, with zero percent. Before the base Power update runs, Update keeps resetting
 * powerDeactivateTime while the player is too small to pay the cost.
 */
using UnityEngine;
using SmartUnity;
using Players.Skins;
using Cores.Games;
using Cores.Datas;
using Time = Cores.Games.Time;

namespace Players.Powers
{
    public class Snowman : Power
    {
        [SerializeField] private int removePartFactor = 2;
        [Header("Snowman")]
        [SerializeField] private GameObject snowmanProps;

        private Player player;
        private SkinSegment skinSegment;

        public void Start()
        {
            player = Player.Instance;
            skinSegment = GetComponent<SkinSegment>();
            powerPercent = 0;
            powerStarted = true;
            powerEnded = true;
            powerDeactivateTime = Time.CurrentPlayReal;
        }

        public new void Update()
        {
            // With SizeGrowBy 3 and factor 2, any size of 6 or less keeps pushing the deactivate
            // time to now.
            if (player.Size <= Data.SizeGrowBy * removePartFactor)
                powerDeactivateTime = Time.CurrentPlayReal;

            base.Update();
        }

        public void OnDestroy()
        {
        }

        public override void ActivatePower(System.Action _callback = null)
        {
            // Snowman uses the tail's current position and rotation, so the tail must already
            // exist.
            Instantiate(snowmanProps, skinSegment.InstantiateTailTransform.position, skinSegment.InstantiateTailTransform.rotation);
            // The cost is removePartFactor growth steps: with SizeGrowBy 3 and factor 2, the size
            // drops by 6, and SkinSegment then removes the extra bodies.
            player.IncrementSize(-Data.SizeGrowBy * removePartFactor);
            _callback?.Invoke();
        }

        public override void DeactivatePower(System.Action _callback = null)
        {
            _callback?.Invoke();
        }

        public override void ResetPower(System.Action _callback = null)
        {
            _callback?.Invoke();
        }

        public override void DeathResetPower(System.Action _callback = null)
        {
            _callback?.Invoke();
        }

        public override void UpdatePower()
        {

        }
    }
}
