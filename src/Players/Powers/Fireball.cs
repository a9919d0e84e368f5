/*
 * Fireball power: one bullet is instantiated and disabled at start. Each activation re-enables
 * that same instance bufferForwardStart ahead of the player, passing the player's right axis, and
 * tells the player components to play their power action. The other hooks only invoke their
 * callbacks.
 */
using UnityEngine;

namespace Players.Powers
{
    /// <summary>
    /// Power for shooting fireball destroying props
    /// </summary>
    public class Fireball : Power
    {
        private Transform playerTransform;

        [SerializeField] private float bufferForwardStart = 1f;
        [Header("Fireball")]
        [SerializeField] private Others.FireballBullet fireballBullet;
        private Others.FireballBullet fireballBulletInstanciate;

        public void Start()
        {
            playerTransform = Player.Instance.transform;
            // A single instance is reused across activations and destroyed in OnDestroy along with
            // this component.
            fireballBulletInstanciate = Instantiate(fireballBullet);
            fireballBulletInstanciate.Disable();
        }

        public void OnDestroy()
        {
            if (fireballBulletInstanciate != null) Destroy(fireballBulletInstanciate.gameObject);
        }

        public override void ActivatePower(System.Action _callback = null)
        {
            fireballBulletInstanciate.Enable(playerTransform.position + bufferForwardStart * playerTransform.forward, playerTransform.right);

            Player.Instance.PlayerComponentsManager.Power();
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
