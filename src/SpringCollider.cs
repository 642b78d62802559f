/*
 * When an object tagged Player enters this trigger, it plays the spring animation and tells that
 * player's CubeController which spring it hit.
 */
using UnityEngine;

public class SpringCollider : MonoBehaviour {
	public AnimationEvent animation;

	void Start () {
	
	}

	void OnTriggerEnter(Collider collision) {
		if(gameObject==null){
			return;
		}
		GameObject go = collision.gameObject;
		if(go.tag.CompareTo("Player")==0){
			animation.Play();
			animation.animator.Play("spring");
			CubeController controller = go.GetComponent <CubeController>();
			controller.CollisionSpring(gameObject);
		}
	}
}
