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
	/// Only groups the player has jumped are destroyed here; the out-side callback fires only in
	/// that case.
	/// </summary>
	public void CollisionEnemy (Enemy enemyContoller){
		if(enemyContoller.IsJumpedOfPlayer){
			EnemyFactory.DestroyEnemy(enemyContoller);
			enemyContoller = null;
			if(this._outSideCallback != null){
				this._outSideCallback();
			}
		}
		
	}

}
