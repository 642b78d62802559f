using UnityEngine;

/// <summary>On the jump point parts: the player touching one is launched by CubeController.CollisionJumpPoint.</summary>
public class JumpPointCollider : MonoBehaviour {
	public float jumpPointForce = 40f;

	void OnTriggerEnter (Collider collision) {
		if (collision.gameObject.tag.CompareTo ("Player") == 0) {
			collision.gameObject.GetComponent<CubeController> ().CollisionJumpPoint (gameObject, jumpPointForce);
		}
	}
}
