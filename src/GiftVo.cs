using UnityEngine;

/// <summary>Same order as GiftVo.GIFT_TYPE; CubeController compares the two as ints.</summary>
public enum GiftType { Gold, Hero, Piece }

/// <summary>A gift part of an enemy group; Enemy.BuildCubeForm sets its type and amounts.</summary>
public class GiftVo : MonoBehaviour {
	public enum GIFT_TYPE { GOLD, ROLE, ROLE_PAT }

	public GIFT_TYPE type;
	public int goldCount;
	/// <summary>The role a hero gift unlocks: the score role "alien" of roles.txt.</summary>
	public int roleId = 7;
	public int rolePatCount;

	void OnTriggerEnter (Collider collision) {
		if (collision.gameObject.tag.CompareTo ("Player") == 0) {
			collision.gameObject.GetComponent<CubeController> ().CollisionGift (gameObject, this);
		}
	}
}
