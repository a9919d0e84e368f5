/*
 * Hands split egg pieces to the egg, then gives each piece with a Rigidbody a mass-independent
 * push of 2 to 4 away from the egg's explosion centre.
 */
using UnityEngine;

namespace Menus.OpenEggs
{
	public class Explosion : MonoBehaviour
	{
		[SerializeField]
		private Egg giftEgg = null;

		public void PostSplit(GameObject[] _gameObjects)
		{
			giftEgg.AddPieces(_gameObjects);

			foreach (GameObject piece in _gameObjects)
			{
				Rigidbody rigidbody = piece.GetComponent<Rigidbody>();
				if (rigidbody)
				{
					rigidbody.AddExplosionForce(Random.Range(2f, 4f), giftEgg.ExplosionCenter, 20f, 0f, ForceMode.VelocityChange);
				}
			}
		}
	}
}
