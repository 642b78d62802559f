/*
 * An obstacle group assembled from pooled pieces that moves in a straight line. Init stores the
 * EnemyVo and starts an empty piece list. Build lays out the pieces from formInfo once, then
 * places the score trigger. Activity moves the group to its spawn transform and sets the velocity
 * that Update applies each frame while moving. HealthOver hands the pieces to physics, and Destroy
 * returns them to EnemyFactory's pool and allows another Build. The jump and inside callbacks are
 * stored by setters and fired by PlayerJumped and InSide.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class Enemy : MonoBehaviour {

	/// <summary>
	/// These are the codes used in formInfo. BuildCubeForm maps each of these values to a pool
	/// type. They are not a dense range: 111 means three boxes and 41 means SNACK_DOWN.
	/// </summary>
	public enum SUB_ENEMY_TYPE{
		SPACE = 0,
		BOX = 1,
		TWO_BOX = 11,
		THREE_BOX = 111,
		BOMB_BOX = 12,
		AIR_BOX = 2,
		SNACK_PLANT = 3,
		SNACK = 4,
		SNACK_DOWN = 41,
		AIR_SNACK = 5,
		AIR_SNACK_STRUT = 6,
		JUMP_POINT = 7,
		AIR_JUMP_POINT = 8,
		COIN = 9,
		Spring = 90,
		GOLD_GIFT1 = 800,
		GOLD_GIFT2 = 801,
		GOLD_GIFT3 = 802,
		ROLE_GIFT = 810,
		ROLE_PAT_GIFT = 820,
		GUIDE_JUMP_POINT = 600

	}

	public bool isUsing = false;
	public EnemyVo enemyVo;
	public List<GameObject> subCubes = new List<GameObject>();
	public bool IsJumpedOfPlayer = false;
	private float cubeWidth = 1.3f;
	private float cubeHeight = 1.3f;
	/// <summary>
	/// Ensures pieces are fetched from the pool only once per build. Destroy clears it.
	/// </summary>
	private bool isBuild = false;
	/// <summary>
	/// Set by StartMove. HealthOver also uses it as the direction of the push.
	/// </summary>
	public Vector3 velocity = new Vector3 ();
	private bool _isStart;
	private Transform enemyScoreCollision;
	public bool isHealthOver = false;
	private Action _jumpedCallback;
	private Action _inSideCallback;
	// Use this for initialization
	void Start () {
		
	}

		public void Init (EnemyVo enemyVo)
		{
				this.enemyVo = enemyVo;
				this.IsJumpedOfPlayer = false;
				this._isStart = false;
				
				// Starts an empty list. Returning pieces to the pool is done by Destroy, not here.
				this.subCubes = new List<GameObject> ();
		}
	
		public void Build ()
		{
				if (this.isBuild) {
						return;
				}
		
		this.isBuild = true;
		List<List<int>> enemyFormInfo = this.enemyVo.formInfo;
		this.BuildCubeForm (enemyFormInfo);
	}
	public void ResetBuild () {
		// Walks the direct children rather than subCubes, so it also reactivates children that are
		// not pieces. Springs get their animation scale and position reset.
		for(int i=0; i<this.transform.childCount; i++){
			GameObject child  = this.transform.GetChild(i).gameObject;
			if(child.tag == "spring"){
				Transform animation =child.GetComponent<SpringCollider>().animation.gameObject.transform;
				animation.localScale = Vector3.one;
				animation.localPosition = Vector3.zero;
			}
			if(!child.activeSelf){
				child.SetActive(true);
			}
			
		}
	}
		void Update ()
		{
				if (this._isStart) {
						// Moves only while _isStart is true. Example: velocity (−5,0,0) over a
						// 0.02 s frame moves the group 0.1 units.
						this.transform.position += this.velocity * Time.deltaTime;
			
				}
		}
		public void Activity() {
			this.gameObject.SetActive(true);
			// The transform is reset before StartMove so motion begins at the spawn point. The
			// vector from GetForceBy is used directly as velocity.
			this.ResetTransform();
			Vector3 force =EnemyFactory.GetForceBy(this.enemyVo.createPositionId,this.enemyVo.moveSpeed);
			this.StartMove(force);
			
		}

		public void StopMove (){
			this._isStart = false;
		}
		public void ContinueMove(){
			this._isStart = true;
		}
		private void StartMove (Vector3 velocity)
		{
				this.velocity = velocity;
				this._isStart = true;
		}
	
		/// <summary>
		/// Row i of formInfo becomes the height and entry j the horizontal position:
		/// CreateSubObjectByLocation takes (i, j) as (row, column), so code 1 at formInfo[0][2] sits
		/// at x = 2.6, y = 0. Code 0 leaves a gap.
		/// Any code not listed leaves source null, and the call that follows will then fail.
		/// </summary>
		private void BuildCubeForm (List<List<int>> enemyFormInfo)
		{

		for (int i=0; i<enemyFormInfo.Count; i++) {
			List<int> rowCubes = enemyFormInfo [i];
			for (int j=0; j<rowCubes.Count; j++) {
				int cube = rowCubes [j];  
				GameObject source = null;
				GameObject instanceCube =null;
				switch (cube) {
				// continue inside the switch continues the inner for loop, so gaps create no
				// object.
				case (int)SUB_ENEMY_TYPE.SPACE:continue;
				case (int)SUB_ENEMY_TYPE.BOX:
					source = EnemyFactory.instance.GetEnemySubCube ();
					break;
				case (int)SUB_ENEMY_TYPE.TWO_BOX:
					source = EnemyFactory.instance.GetObjectInPool(EnemyFactory.ObjectType.TWO_BOX1);
					break;
				case (int)SUB_ENEMY_TYPE.AIR_BOX:
					source = EnemyFactory.instance.GetObjectInPool(EnemyFactory.ObjectType.AIR_BOX);
					break;
				case (int)SUB_ENEMY_TYPE.BOMB_BOX:
					//炸弹盒
					source = EnemyFactory.instance.GetObjectInPool(EnemyFactory.ObjectType.BOMB_BOX);
					break;
				case (int)SUB_ENEMY_TYPE.SNACK_PLANT:
					source = EnemyFactory.instance.GetObjectInPool(EnemyFactory.ObjectType.SNACK_PLANT);
					break;
				case (int)SUB_ENEMY_TYPE.SNACK:
					source = EnemyFactory.instance.GetObjectInPool(EnemyFactory.ObjectType.SNACK);
					break;
				case (int)SUB_ENEMY_TYPE.AIR_SNACK:
					source = EnemyFactory.instance.GetObjectInPool(EnemyFactory.ObjectType.AIR_SNACK);
					break;
				case (int)SUB_ENEMY_TYPE.AIR_SNACK_STRUT:
					source = EnemyFactory.instance.GetObjectInPool(EnemyFactory.ObjectType.AIR_SNACK_STRUT);
					break;
				case (int)SUB_ENEMY_TYPE.JUMP_POINT:
					source = EnemyFactory.instance.GetObjectInPool(EnemyFactory.ObjectType.JUMP_POINT);
					break;
				case (int)SUB_ENEMY_TYPE.AIR_JUMP_POINT:
					source = EnemyFactory.instance.GetObjectInPool(EnemyFactory.ObjectType.AIR_JUMP_POINT);
					break;
				case (int)SUB_ENEMY_TYPE.COIN:
					source = EnemyFactory.instance.GetObjectInPool(EnemyFactory.ObjectType.GOLD);
					break;
				case (int)SUB_ENEMY_TYPE.GOLD_GIFT1:
					
					source = EnemyFactory.instance.GetObjectInPool(EnemyFactory.ObjectType.CoinGIFT);
					GiftVo giftVo = source.GetComponent<GiftVo>();
					giftVo.type = GiftVo.GIFT_TYPE.GOLD;
					// GOLD_GIFT1 pays the level index. GOLD_GIFT2 and GOLD_GIFT3 pay 3–5 and 5–7,
					// since the integer Random.Range excludes its upper bound.
					giftVo.goldCount = EnemyFactory.instance.levelIndex;
					break;
				case (int)SUB_ENEMY_TYPE.GOLD_GIFT2:
					source = EnemyFactory.instance.GetObjectInPool(EnemyFactory.ObjectType.CoinGIFT);
					giftVo = source.GetComponent<GiftVo>();
					giftVo.type = GiftVo.GIFT_TYPE.GOLD;
					giftVo.goldCount = UnityEngine.Random.Range(3,6);
					break;
				case (int)SUB_ENEMY_TYPE.GOLD_GIFT3:
					source = EnemyFactory.instance.GetObjectInPool(EnemyFactory.ObjectType.CoinGIFT);
					giftVo = source.GetComponent<GiftVo>();
					giftVo.type = GiftVo.GIFT_TYPE.GOLD;
					giftVo.goldCount = UnityEngine.Random.Range(5,8);
					break;
				//三块箱
				case (int)SUB_ENEMY_TYPE.THREE_BOX:
					source = EnemyFactory.instance.GetObjectInPool(EnemyFactory.ObjectType.THREE_BOX1);
					break;
				case (int)SUB_ENEMY_TYPE.SNACK_DOWN:
					source = EnemyFactory.instance.GetObjectInPool(EnemyFactory.ObjectType.SNACK_DOWN);
					break;
				//弹簧
				case (int)SUB_ENEMY_TYPE.Spring:
					source = EnemyFactory.instance.GetObjectInPool(EnemyFactory.ObjectType.Spring);
					break;
				case (int)SUB_ENEMY_TYPE.GUIDE_JUMP_POINT:
					source = EnemyFactory.instance.GetObjectInPool(EnemyFactory.ObjectType.GUIDE_JUMP_POINT);
					break;
				//角色
				case (int)SUB_ENEMY_TYPE.ROLE_GIFT:
					
					// Both role gifts come from the GIFT pool and differ only in the GiftVo fields
					// set here. ROLE_GIFT leaves rolePatCount at whatever value the pooled object
					// already had.
					source = EnemyFactory.instance.GetObjectInPool (EnemyFactory.ObjectType.GIFT);
					giftVo = source.GetComponent<GiftVo>();
					giftVo.type = GiftVo.GIFT_TYPE.ROLE;
					break;
				case (int)SUB_ENEMY_TYPE.ROLE_PAT_GIFT:
					source = EnemyFactory.instance.GetObjectInPool(EnemyFactory.ObjectType.GIFT);
					giftVo = source.GetComponent<GiftVo>();
					giftVo.type = GiftVo.GIFT_TYPE.ROLE_PAT;
					giftVo.rolePatCount = 1;
					break;
				default:
					break;
				}
				
				// The pooled object itself is reparented and positioned here; nothing is copied.
				instanceCube = this.CreateSubObjectByLocation (source, i, j);
				this.subCubes.Add (instanceCube);
			}
		}
		// Runs after every piece is added, because it reads the last entry in subCubes.
		this.AddScoreCollision ();
	}

		private GameObject CreateCoinByLocation (int rowIndex, int columnIndex)
		{
				GameObject source = EnemyFactory.instance.GetObjectInPool (EnemyFactory.ObjectType.GOLD);
				GameObject instance = this.CreateSubObjectByLocation (source, rowIndex, columnIndex);
				return instance;
		}
		void AddScoreCollision ()
		{
				this.enemyScoreCollision = transform.FindChild ("enemyScoreCollision");
				Transform lastCoin = null;
				Vector3 position = Vector3.zero;
				if (this.subCubes.Count > 0) {
						lastCoin = this.subCubes [this.subCubes.Count - 1].transform;
						position = lastCoin.localPosition;
				}
				// Placed one cube width to the right of the last piece added in row-major order,
				// at a fixed height of 3. Example: a last piece at (2.6, 1.3) puts the trigger at
				// (3.9, 3). With no pieces it sits at (1.3, 3, 0).
				position.x += this.cubeWidth;
				position.y = 3; 
				this.enemyScoreCollision.localPosition = position;
		
		}
		private GameObject CreateSubObjectByLocation (GameObject subSourceObject, int rowIndex, int column)
		{
				GameObject instanceCube = subSourceObject;
				instanceCube.SetActive (true);
				float cubeHeight = this.cubeHeight;
				// Coin-tagged pieces use a row spacing of 1.8. A coin in row 2 sits at y = 3.6,
				// while a box in row 2 sits at 2.6.
				if (subSourceObject.tag == "coin") {
						cubeHeight = cubeHeight + 0.5f;
				}
				float posX = column * this.cubeWidth;
				float posY = rowIndex * cubeHeight;
				Vector3 position = new Vector3 (posX, posY, 0);
				instanceCube.transform.parent = this.gameObject.transform;
				instanceCube.transform.localPosition = position;
				instanceCube.transform.localScale = Vector3.one;
				instanceCube.transform.localEulerAngles = Vector3.zero;
				// Kinematic and asleep, so the piece rides with the moving parent until HealthOver
				// releases it.
				if (instanceCube.GetComponent<Rigidbody>() != null) {
						instanceCube.GetComponent<Rigidbody>().isKinematic = true;
						instanceCube.GetComponent<Rigidbody>().Sleep ();
				}
			return instanceCube;
		}
		private void ResetTransform ()
		{
				// Rotation is copied as a local value, but position is copied in world space.
				Transform targetTransform = EnemyFactory.instance.GetEnemyTargetTransformBy (this.enemyVo.createPositionId);
				this.gameObject.transform.localRotation = targetTransform.localRotation;
				this.gameObject.transform.position = targetTransform.position;
		}
	
		private GameObject CreateSubCubeByLocation (int rowIndex, int columnIndex)
		{
				
				GameObject source = EnemyFactory.instance.GetEnemySubCube ();
				GameObject instance = this.CreateSubObjectByLocation (source, rowIndex, columnIndex);
				return instance;
		}
		
		/// <summary>
		/// 仇敌死亡
		/// </summary>
		public  void Destroy ()
		{
			// Null entries are skipped. Spring animations are reset before pooling. The list
			// itself is not cleared; the next Init replaces it.
			foreach (GameObject item in this.subCubes) {
				if(item == null){continue;}
				if (item.tag == "spring") {
					Transform animation = item.GetComponent<SpringCollider>().animation.gameObject.transform;
					animation.localScale = Vector3.one;
					animation.localPosition = Vector3.zero;
				}
				EnemyFactory.instance.AddObjectToPool (item);
			}
			this.isBuild = false;
		}


		public Action PlayerJumpedCallback {
			set {
				this._jumpedCallback = value;
			}
		}

		public void PlayerJumped ()
		{
			if (this._jumpedCallback != null) {
				this._jumpedCallback();
			}
		}

		public Action InSideCallback {
			set {
				this._inSideCallback = value;
			}

		}
		public void InSide (){
			this._inSideCallback ();
		
		}

		internal void PlayerGainGold (GameObject targetCoin)
		{
			AudioManager.instance.Play ("gainCoin1", 1f);
			Main.instance.mainUIMediator.PlusGold (1);
		// Sound and gold are granted in both branches. When isBeforehandBuild is true, the coin is
		// only hidden and stays in subCubes; otherwise it is removed from the list and pooled.
		if (EnemyManager.isBeforehandBuild) {
			targetCoin.SetActive (false);
			return;
		}
		if (this.subCubes.IndexOf (targetCoin) != -1) {
			this.subCubes.Remove (targetCoin);
		}
			EnemyFactory.instance.AddObjectToPool (targetCoin);
		}

		public void HealthOver (bool isAddForce = true)
		{
				this._isStart = false;
				this.isHealthOver = true;
				foreach (GameObject item in this.subCubes) {
						// Coins are skipped and stay kinematic. Other pieces switch to
						// gravity-driven physics. With isAddForce, the push is velocity × 100–199:
						// velocity (−5,0,0) with a roll of 150 pushes (−750,0,0).
						if (item == null || item.tag=="coin") {
								continue;
						}
						item.GetComponent<Rigidbody>().WakeUp ();
						item.GetComponent<Rigidbody>().useGravity = true;
						item.GetComponent<Rigidbody>().isKinematic = false;
						if (isAddForce) {
								item.GetComponent<Rigidbody>().AddForce (this.velocity * this.GetRandomForce ());
						}
			
				}
		}
		private int GetRandomForce(){
			return UnityEngine.Random.Range (100, 200);
		
		}
}
