using UnityEngine;
using System;

public class EnemyCollider : MonoBehaviour {

	private Action _outSideCallback;
		// Use this for initialization
		void Start ()
		{
		
		}
	public Action EnemyOutSideCallback {
		set {
			this._outSideCallback = value;
		}
	}
	/// <summary>
	/// On a group's score trigger: the player passing it has jumped the group, which is then done with.
	/// </summary>
	void OnTriggerEnter (Collider collision){
		if(collision.gameObject.tag.CompareTo("Player")==0){
			Enemy enemy = transform.parent.GetComponent<Enemy>();
			collision.gameObject.GetComponent<CubeController>().CollisionEnemyScore(enemy);
			CollisionEnemy(enemy);
		}
	}

	/// <summary>
	/// Only groups the player has jumped are destroyed here; the out-side callback fires only in
	/// that case.
	/// </summary>
	public void CollisionEnemy (Enemy enemyController){
		if(enemyController.IsJumpedOfPlayer){
			EnemyFactory.DestroyEnemy(enemyController);
			if(this._outSideCallback != null){
				this._outSideCallback();
			}
		}
		
	}

}
