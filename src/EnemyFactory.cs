using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds the enemy groups and keeps a pool of their parts: a part that is done with goes back inactive
/// under this object and is handed out again for its type.
/// </summary>
public class EnemyFactory : MonoBehaviour {

	public static EnemyFactory instance;

	/// <summary>boxPath holds one resource path per type, in this order.</summary>
	public enum ObjectType {
		BOX1, TWO_BOX1, THREE_BOX1, BOMB_BOX, AIR_BOX, SNACK_PLANT, SNACK, SNACK_DOWN, AIR_SNACK, AIR_SNACK_STRUT,
		JUMP_POINT, AIR_JUMP_POINT, GUIDE_JUMP_POINT, GOLD, Spring, CoinGIFT, GIFT
	}

	/// <summary>Each prefab is named by its cell code, and a pooled part keeps that name.</summary>
	public string[] boxPath = {
		"enemys/1", "enemys/11", "enemys/111", "enemys/12", "enemys/2", "enemys/3", "enemys/4", "enemys/41", "enemys/5", "enemys/6",
		"enemys/7", "enemys/8", "enemys/600", "enemys/9", "enemys/90", "enemys/800", "enemys/810"
	};

	/// <summary>Spawn points, by createPositionId.</summary>
	public Transform[] enemyTargets;

	public Enemy firstEnemyController;

	/// <summary>Groups created in this run.</summary>
	public int levelIndex;

	private List<Enemy> enemys = new List<Enemy> ();

	void Awake () {
		instance = this;
	}

	public static GameObject GetObjectSourceBy (string path) {
		return Resources.Load (path) as GameObject;
	}

	public GameObject GetObjectInPool (ObjectType type) {
		string path = boxPath [(int)type];
		string partName = path.Substring (path.LastIndexOf ('/') + 1);
		for (int i = 0; i < transform.childCount; i++) {
			GameObject child = transform.GetChild (i).gameObject;
			if (!child.activeSelf && child.name == partName) {
				return child;
			}
		}
		GameObject part = Instantiate (GetObjectSourceBy (path)) as GameObject;
		part.name = partName;
		part.transform.parent = transform;
		return part;
	}

	public void AddObjectToPool (GameObject go) {
		go.SetActive (false);
		go.transform.parent = transform;
	}

	public GameObject GetEnemySubCube () {
		return GetObjectInPool (ObjectType.BOX1);
	}

	/// <summary>The velocity from the spawn point toward the player at the origin, of length moveSpeed.</summary>
	public static Vector3 GetForceBy (int createPositionId, float moveSpeed) {
		Vector3 direction = -instance.GetEnemyTargetTransformBy (createPositionId).position;
		direction.y = 0;
		return direction.normalized * moveSpeed;
	}

	public Transform GetEnemyTargetTransformBy (int id) {
		return enemyTargets [id];
	}

	public Enemy CreateEnemy (EnemyVo vo) {
		Enemy enemy = enemys.Find (e => !e.isUsing);
		if (enemy == null) {
			enemy = new GameObject ("0").AddComponent<Enemy> ();
			GameObject scoreCollision = new GameObject ("enemyScoreCollision");
			scoreCollision.AddComponent<BoxCollider> ().isTrigger = true;
			scoreCollision.AddComponent<EnemyCollider> ();
			scoreCollision.transform.parent = enemy.transform;
			enemys.Add (enemy);
		}
		enemy.isUsing = true;
		levelIndex++;
		if (firstEnemyController == null) {
			firstEnemyController = enemy;
		}
		enemy.Init (vo);
		enemy.Build ();
		enemy.Activity ();
		return enemy;
	}

	/// <summary>The group's parts go back to the pool and the group is free and hidden.</summary>
	public static void DestroyEnemy (Enemy enemy) {
		enemy.Destroy ();
		enemy.StopMove ();
		enemy.isUsing = false;
		enemy.gameObject.SetActive (false);
	}

	public void DestroyAllEnemys () {
		foreach (Enemy enemy in enemys) {
			if (enemy.isUsing) {
				DestroyEnemy (enemy);
			}
		}
		firstEnemyController = null;
		levelIndex = 0;
	}

	public void AllEnemysHealthOver () {
		foreach (Enemy enemy in enemys) {
			if (enemy.isUsing) {
				enemy.HealthOver ();
			}
		}
	}

	/// <summary>Every group breaks apart and its parts are thrown away from the bomb.</summary>
	public void AllEnemysHealthOverByExplosion (GameObject bomb) {
		foreach (Enemy enemy in enemys) {
			if (!enemy.isUsing) {
				continue;
			}
			enemy.HealthOver (false);
			foreach (GameObject part in enemy.subCubes) {
				if (part.activeSelf && part.tag != "coin") {
					Vector3 away = (part.transform.position - bomb.transform.position).normalized;
					part.GetComponent<Rigidbody> ().AddForce ((away + Vector3.up) * 5f, ForceMode.Impulse);
				}
			}
		}
	}
}
