/*
 * Drives the player cube. It reads taps and ground probes each frame, applies jump impulses, and
 * handles hits from enemies, bomb boxes, coins, springs, jump points and gifts. It reports jumps
 * and death through callbacks set by its owner. isRoleOver gates most of this behaviour: Awake
 * sets it true, and ground checks, jumps and pickups do nothing until it is false. ResetInit must
 * run before play to load the chosen model, place the cube at the origin and turn physics on.
 * Pickup and hit effects share one EffectPlayOver timer that hides them.
 */
using UnityEngine;
using System.Collections.Generic;
///玩家角色类
public class CubeController : MonoBehaviour
{
    public Transform startGroundCheck1;
    public Transform endGroundCheck1;
    public Transform startGroundCheck2;
    public Transform endGroundCheck2;
    public Transform startGroundCheck3;
    public Transform endGroundCheck3;
    public Transform startGroundCheck4;
    public Transform endGroundCheck4;
    public Transform startGroundCheck5;
    public Transform endGroundCheck5;


    public bool grounded;
    private bool isJumpAgain;
    public GameObject groundedEffect;
    public GameObject playerOverEffect;
    public GameObject gainGoldEffect;
    public GameObject gainGiftEffect;
    public GameObject boxBombEffect;
    public GameObject airJumpPointEffect;
    public GameObject landJumpPointEffect;

    /// <summary>
    /// This must be non-null before ResetInit, because initDisplayModel compares its id with the
    /// selected role.
    /// </summary>
    public PlayerModelVo currentDisplayModel;
    public GameObject plantObject;


    private System.Action _roleOverCallback;
    public bool canJump = true;
    public float jumpForce = 1000f;
    public bool isRoleOver = true;

    ///<summary>上下跳跃的类型</summary>
    public enum JUMP_TYPE
    {
        NOMAL,
        JUMP_POINT,
        ARI_JUMP_POINT
    }

    private System.Action<int> _gainScoreCallback;


    /// <summary>
    /// 设置玩家死亡 回调
    /// </summary>
    public System.Action RoleOverCallback
    {
        set { _roleOverCallback = value; }
    }

    /// <summary>
    /// 设置玩家跳跃得分 回调
    /// </summary>
    public System.Action<int> GainScoreCallback
    {
        set { _gainScoreCallback = value; }
    }

    //玩家阴影对象的跑动动画

    public AnimationEvent animationController;

    public GameObject modelContainer;
    public GameObject playerShadows ;
    private Vector3 shadowPosition = new Vector3(0, -0.5f, 0);
    private Vector3 shadowScale = Vector3.one;
    private SpriteRenderer shadowSprite;
    private int updateShadowWaitFrame = 0;
    /// <summary>
    /// The height at which the shadow has shrunk to nothing.
    /// </summary>
    private float _maxTotalhigh = 7f;
    private float prevY = 0;
    
    //初始速度
    private float _initSpeed = 0.5f;
    //速度增量
    private float _speedIncrement = 0.02f;
    
    //起跳力
    private float _jumpHigh = 4f;

    //跳跃
    private bool oldGrounded;

    ///<summary>上一次落下的时候</summary>
    private float _jumpStartTime;

    /// <summary>
    /// Set just before Jump to choose the jump's force and sound. Jump turns JUMP_POINT back into
    /// NOMAL.
    /// </summary>
    private JUMP_TYPE _jumpType;
    private float _jumpPointForce;

    void Awake()
    {
        playerRigidbody = GetComponent<Rigidbody>();
        playerRigidbody.isKinematic = true;
        isRoleOver = true;
    }

    // Use this for initialization  
    void Start()
    {

    }

    private GameObject model;
    public List<PlayerModelVo> displayModels = new List<PlayerModelVo>();

    //游戏时间
    public float gameTime;
    private bool _isJumping;

    //当前移动速度
    private float _currentSpeed;
    //跳跃的当前高度  
    private float _currentTogetHigh;
    public Rigidbody playerRigidbody;


    bool _grounded1;
    bool _grounded2;
    bool _grounded3;
    bool _grounded4;
    bool _grounded5;

    bool isLoseMonster = false;

    public bool isPaush;

    // Update is called once per frame  
    void Update()
    {
        // Any drift of 0.5 or more from the origin in x or z counts as a box death. Physics is
        // stopped one second later.
        if (Mathf.Abs(transform.position.x) >= 0.5 || Mathf.Abs(transform.position.z) >= 0.5)
        {
            if (!isRoleOver)
            {
                Roleover(true);
                EnemyFactory.instance.AllEnemysHealthOver();
                Invoke("StopPlayerMove", 1.0f);
            }
        }

        // The shadow tracks x and z but keeps the y of -0.5 held in shadowPosition.
        shadowPosition.x = transform.position.x;
        shadowPosition.z = transform.position.z;
        playerShadows.transform.position = shadowPosition;
        // The shadow size is recomputed at most every third frame, and only when the height has
        // changed since the last recompute.
        if (updateShadowWaitFrame < 3)
            updateShadowWaitFrame++;
        if (updateShadowWaitFrame >= 3 && playerShadows.activeSelf)
        {
            if (prevY != transform.position.y)
            {
                updateShadowWaitFrame = 0;
                prevY = transform.position.y;
                if (transform.position.y <= 0)
                {
                    shadowScale = Vector3.one;
                }
                else if (transform.position.y > _maxTotalhigh)
                {
                    shadowScale = Vector3.zero;
                }
                else
                {
                    // The shadow shrinks linearly with height: at y = 3.5 the factor is (7 − 3.5)
                    // / 7 = 0.5, giving a local scale of 0.45.
                    shadowScale = Vector3.one * (_maxTotalhigh - transform.position.y) / _maxTotalhigh;
                }
                playerShadows.transform.localScale = shadowScale * 0.9f;
                if (shadowSprite == null)
                {
                    shadowSprite = playerShadows.GetComponent<SpriteRenderer>();
                }
                if (transform.position.y < -1)
                {
                    shadowSprite.color = Color.black * 0f;
                }
                else
                {
                    // Darkness falls off with the square of the size factor, so y = 3.5 gives an
                    // alpha of 0.25. Multiplying black by the factor leaves RGB at 0 and sets only
                    // the alpha.
                    if (shadowScale.x != 1)
                    {
                        shadowScale.x = shadowScale.x * shadowScale.x;

                    }
                    shadowSprite.color = Color.black * shadowScale.x;
                }
            }
        }
        updateCheck();
    }


    /// <summary>
    /// 停止玩家的挪动
    /// </summary>
    void StopPlayerMove()
    {
        playerRigidbody.isKinematic = true;
    }

    private int _jumpGoldCount;


    //直接跳跃
    public void PlayerJump()
    {

        // A jump is allowed from the ground or once in the air. Jumping from the ground sets
        // isJumpAgain true and the air jump sets it false, so a third tap waits for landing.
        // canJump also blocks taps for 0.1 s after each jump.
        if (grounded || isJumpAgain)
        {
            if (!isRoleOver && canJump)
            {
                isJumpAgain = grounded;
                _jumpType = JUMP_TYPE.NOMAL;
                Jump();
            }
        }
    }

    void OnCollisionEnter(Collision collision)
    {

        // Only these three tags are handled. Box contacts pass the filter but trigger nothing
        // here.
        bool isObstacle = collision.gameObject.tag.CompareTo("box") == 0;
        bool isMonster = collision.gameObject.tag.CompareTo("bombBox") == 0;
        bool isEnemy = collision.gameObject.tag.CompareTo("enemy") == 0;
        if (!isObstacle && !isMonster && !isEnemy)
        {
            return;
        }

        if (isEnemy || isMonster)
        {
            if (!isRoleOver)
            {
                playerRigidbody.constraints = RigidbodyConstraints.None;
                Roleover();
                gameObject.SetActive(false);
                playerShadows.SetActive(false);
                playerOverEffect.SetActive(false);
                // The death effect is switched off, moved and switched on again so it restarts at
                // the player's position even if it was already showing.
                playerOverEffect.transform.position = transform.position;
                playerOverEffect.SetActive(true);
                CancelInvoke("EffectPlayOver");
                Invoke("EffectPlayOver", 2.0f);
            }
        }

        if (isMonster)
        {
            AudioManager.instance.Play("bombBox", 1);
            boxBombEffect.SetActive(false);
            boxBombEffect.transform.position = collision.transform.position;
            boxBombEffect.SetActive(true);
            // In preplaced levels the object is only hidden, while in generated levels it is
            // returned to the EnemyFactory pool.
            if (EnemyManager.isBeforehandBuild)
            {
                collision.gameObject.SetActive(false);
            }
            else
            {
                EnemyFactory.instance.AddObjectToPool(collision.gameObject);
            }
            EnemyFactory.instance.AllEnemysHealthOverByExplosion(collision.gameObject);
            CancelInvoke("EffectPlayOver");
            Invoke("EffectPlayOver", 2.0f);
        }

    }

    void playEffect()
    {
        if (groundedEffect == null)
        {
            return;
        }
        // Toggling the effect off and on restarts it from the beginning.
        groundedEffect.SetActive(false);
        groundedEffect.SetActive(true);
        groundedEffect.transform.position = transform.position;
        CancelInvoke("EffectPlayOver");
        Invoke("EffectPlayOver", 0.6f);
    }

    /// <summary>
    /// Each effect cancels any pending call to this method and reschedules it, so the delay of the
    /// most recent effect decides when all of them hide.
    /// </summary>
    void EffectPlayOver()
    {
        gainGoldEffect.SetActive(false);
        playerOverEffect.SetActive(false);
        gainGiftEffect.SetActive(false);
        boxBombEffect.SetActive(false);
        airJumpPointEffect.SetActive(false);
    }

    /// <summary>
    /// 碰撞物体 handle
    /// </summary>
    /// <param name="enemyController">Enemy controller.</param>
    public void CollisionEnemyScore(Enemy enemyController)
    {
        // Ignored after death.
        if (isRoleOver)
            return;
        enemyController.IsJumpedOfPlayer = true;
    }


    /// <summary>
    /// 碰撞飞碟的弹簧触发
    /// </summary>
    /// <param name="collision">Collision.</param>
    public void CollisionSpring(GameObject collision)
    {
        if (collision.tag.CompareTo("spring") == 0 && !isRoleOver)
        {
            AudioManager.instance.Play("spring");
            // A spring acts as a jump point with force 50 and no object to remove.
            CollisionJumpPoint(null, 50f);
        }
    }

    /// <summary>
    /// 碰撞金币的触发
    /// </summary>
    /// <param name="collision">Collision.</param>
    ///
    public void CollisionCoin(GameObject collision)
    {
        if (collision.tag.CompareTo("coin") == 0 && !isRoleOver)
        {
            // Coins parented to an object named "0" belong to an Enemy, which handles the pickup.
            // Loose coins go back to the pool and add one gold.
            if (collision.transform.parent != null && collision.transform.parent.name == "0")
            {
                Enemy enemyController = collision.transform.parent.GetComponent<Enemy>();
                enemyController.PlayerGainGold(collision);
            }
            else {
                AudioManager.instance.Play("gainCoin1");
                EnemyFactory.instance.AddObjectToPool(collision);
                Main.instance.mainUIMediator.PlusGold(1);
            }
            gainGoldEffect.SetActive(false);
            gainGoldEffect.transform.position = transform.position;
            gainGoldEffect.SetActive(true);
            CancelInvoke("EffectPlayOver");
            Invoke("EffectPlayOver", 1.6f);
        }
    }

    public void CollisionJumpPoint(GameObject obj, float jumpPointForce)
    {
        if (obj != null)
        {
            // Only air jump points show the air effect and are removed. Other jump points stay in
            // place.
            if (obj.name == ((int)Enemy.SUB_ENEMY_TYPE.AIR_JUMP_POINT).ToString())
            {
                airJumpPointEffect.SetActive(false);
                airJumpPointEffect.transform.position = obj.transform.position;
                airJumpPointEffect.SetActive(true);
                CancelInvoke("EffectPlayOver");
                Invoke("EffectPlayOver", 1.6f);
                if (EnemyManager.isBeforehandBuild)
                {
                    obj.SetActive(false);
                }
                else
                {
                    EnemyFactory.instance.AddObjectToPool(obj);
                }
            }
        }
        //跳跃类型为跳跃台的跳跃
        _jumpPointForce = jumpPointForce;
        // isJumpAgain stays true after a jump-point launch, so the player may still tap once more
        // in the air.
        _jumpType = JUMP_TYPE.JUMP_POINT;
        isJumpAgain = true;
        _jumpHigh = 6f;
        // The jump uses _jumpPointForce (for example, 50 for a spring) instead of jumpForce.
        Jump();
    }

    ///<summary>重置当前状态</summary>
    public void ResetInit()
    {

        // The rigidbody is fetched again in case ResetInit runs before Awake.
        if (playerRigidbody == null)
        {
            playerRigidbody = GetComponent<Rigidbody>();
        }
        initDisplayModel();
        // Only rotation about Y stays free. This matches the Y torque applied on each jump and
        // keeps the local up axis vertical for the impulse.
        playerRigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
        gameObject.transform.position = Vector3.zero;
        transform.rotation = Quaternion.identity;

        gameObject.SetActive(true);
        // The sprite shadow is shown only when the scene light casts no real shadows.
        if (Main.instance.scenelight.shadows == LightShadows.None)
        {
            playerShadows.SetActive(true);
        }
        // Friction is zero while the player is alive; Roleover raises it to 0.38.
        GetComponent<BoxCollider>().material.dynamicFriction = 0;

        GetComponent<Collider>().isTrigger = false;
        playerRigidbody.isKinematic = false;
        playerRigidbody.velocity = Vector3.zero;
        // isRoleOver is not cleared here, so ground checks and jumps stay off until that public
        // field is set false.
        grounded = false;
        isJumpAgain = false;
    }

    ///<summary>初始化一下角色的模型</summary>
    private void initDisplayModel()
    {

        // Reloading is skipped when the selected role is already shown.
        // Main.instance.currentSelectRole must be set before this runs.
        if (currentDisplayModel.id == Main.instance.currentSelectRole.id)
        {
            return;
        }

        currentDisplayModel = Main.instance.currentSelectRole;
        if (model != null)
        {
            Destroy(model);
        }
        string fbxModelPath = "fbx/roles/";
        string playerKey = fbxModelPath + currentDisplayModel.modelResoundName;
        // Loads the role's model from Resources by modelResoundName and places it at the
        // container's origin, replacing the previous model.
        model = Instantiate(Resources.Load(playerKey)) as GameObject;
        model.transform.parent = modelContainer.transform;
        model.transform.localPosition = Vector3.zero;
        model.transform.localScale = Vector3.one;
        model.transform.rotation = Quaternion.identity;
    }

    /// <summary>
    /// 玩家死亡处理
    /// </summary>
    /// <param name="isboxMove">If set to <c>true</c> isbox move.</param>
    void Roleover(bool isboxMove = false)
    {
        // Box-drift deaths always play "hit2", while other deaths use the current role's hit
        // sound.
        if (isboxMove)
        {
            AudioManager.instance.PlayPlayerSound("hit2");
        }
        else
        {
            AudioManager.instance.PlayPlayerSound(currentDisplayModel.hitSound);
        }
        isRoleOver = true;
        GetComponent<BoxCollider>().material.dynamicFriction = 0.38f;
        // This callback must be assigned before the first death.
        _roleOverCallback();      //通知mediator 玩家死亡
    }

    void OnCollisionExit(Collision collision)
    {
        bool isObstacle = collision.gameObject.tag.CompareTo("box") == 0;

        if (isObstacle && !isRoleOver)
        {
            // Leaving a box turns gravity back on while the player is alive.
            GetComponent<Rigidbody>().useGravity = true;
        }
    }


    void Jump()
    {
        if (isRoleOver)
        {
            return;
        }
        canJump = false;
        // Zeroing the velocity first gives every jump the same height regardless of fall speed.
        playerRigidbody.velocity = Vector3.zero;
        float force = jumpForce;
        switch (_jumpType)
        {
            case JUMP_TYPE.NOMAL:
                force = jumpForce;
                // Each jump reports one point. A jump from the ground plays the jump sound, while
                // an air jump plays the double-jump sound.
                _gainScoreCallback(1);
                if (isJumpAgain)
                {
                    PlayJumpSound();
                }
                else
                {
                    PlayDoubleJumpSound();
                }

                break;

            case JUMP_TYPE.JUMP_POINT:
                force = _jumpPointForce;
                // Reset here so the next tap jumps with jumpForce again.
                _jumpType = JUMP_TYPE.NOMAL;
                _gainScoreCallback(1);
                break;
        }
        // Jumping is re-enabled after 0.1 s.
        Invoke("ResetCanJump", 0.1f);
        playerRigidbody.isKinematic = true;
        playerRigidbody.isKinematic = false;
        // Each jump adds a small spin around Y. The impulse acts along local up, which stays world
        // up because X and Z rotation are frozen.
        playerRigidbody.AddTorque(new Vector3(0, 30, 0));
        playerRigidbody.AddRelativeForce(new Vector3(0, force, 0), ForceMode.Impulse);
    }

    void ResetCanJump()
    {
        canJump = true;
    }

    void updateCheck()
    {
        if (isRoleOver || isPaush)
        {
            return;
        }
        oldGrounded = grounded;
        // Five probe lines are cast against the "plant" layer, and a hit on any one of them counts
        // as grounded.
        _grounded1 = Physics.Linecast(startGroundCheck1.position, endGroundCheck1.position, 1 << LayerMask.NameToLayer("plant"));
        _grounded2 = Physics.Linecast(startGroundCheck2.position, endGroundCheck2.position, 1 << LayerMask.NameToLayer("plant"));
        _grounded3 = Physics.Linecast(startGroundCheck3.position, endGroundCheck3.position, 1 << LayerMask.NameToLayer("plant"));
        _grounded4 = Physics.Linecast(startGroundCheck4.position, endGroundCheck4.position, 1 << LayerMask.NameToLayer("plant"));
        _grounded5 = Physics.Linecast(startGroundCheck5.position, endGroundCheck5.position, 1 << LayerMask.NameToLayer("plant"));

        if (_grounded1 || _grounded2 || _grounded3 || _grounded4 || _grounded5)
        {
            grounded = true;
        }
        else
        {
            grounded = false;
        }
        // When grounded just above the floor, for example at y = 0.06, the cube is snapped onto y
        // = 0.
        if (grounded && transform.position.y < 0.1f)
        {
            transform.position = new Vector3(transform.position.x, 0, transform.position.z);
        }
        // The landing animation plays once, on the frame where grounded changes from false to
        // true.
        if (!oldGrounded && grounded)
        {
           animationController.PlayPlayerAnimation();
        }

        if (Input.GetMouseButtonDown(0) && !isRoleOver)
        {
            // Taps are ignored while the guide is showing.
            if (!Main.instance.needGuide)
            {
                PlayerJump();
            }
        }
    }

    /// <summary>
    /// Plays the double jump sound.
    /// </summary>
    private void PlayDoubleJumpSound()
    {
        AudioManager.instance.PlayPlayerSound(currentDisplayModel.doubleJumpSound, transform);
    }

    private void PlayJumpSound()
    {
        AudioManager.instance.PlayPlayerSound(currentDisplayModel.jumpSound, transform);
    }

    /// <summary>
    /// 角色吃到礼物的触发
    /// </summary>
    /// <param name="collision">Collision.</param>
    public void CollisionGift(GameObject collision, GiftVo giftVo)
    {
        if (isRoleOver)
            return;
        // Uses the same removal rule as bomb boxes: hidden in preplaced levels and pooled
        // otherwise.
        if (EnemyManager.isBeforehandBuild)
        {
            collision.SetActive(false);
        }
        else
        {
            EnemyFactory.instance.AddObjectToPool(collision);
        }
        gainGiftEffect.SetActive(false);
        gainGiftEffect.transform.position = transform.position;
        gainGiftEffect.SetActive(true);
        // Gold plays a sound and showers coins, Hero unlocks and switches to a role, and Piece
        // adds role pieces without a sound.
        switch ((int)giftVo.type)
        {
            case (int)GiftType.Gold:
                AudioManager.instance.Play("gainCoin1");
                PlayGainGiftGoldAnimation(giftVo.goldCount);
                break;
            case (int)GiftType.Hero:
                AudioManager.instance.Play("changeRole");
                PlayChangeRoleAnimation(giftVo.roleId);
                break;
            case (int)GiftType.Piece:
                GainRolePat(giftVo.rolePatCount);
                break;
        }
        CancelInvoke("EffectPlayOver");
        Invoke("EffectPlayOver", 1.6f);
    }


    void GainRolePat(int count)
    {
        Main.instance.GainRolePat(count);
    }

    void PlayChangeRoleAnimation(int roleId)
    {
        // Records analytics events for the role, then updates the shop, unlocks the role and
        // selects it. initDisplayModel then loads the new model because the selected id now
        // differs.
        string itemId = Main.instance.GetRoleInfoById(roleId).roleName;
        Umeng.GA.Bonus(string.Format("getRole:{0}ByScore", itemId), 1, 0, Umeng.GA.BonusSource.ShowVedioForReview);
        DeltaDNA.EventBuilder eventBuilder = new DeltaDNA.EventBuilder().AddParam("RoleName", itemId).AddParam("needScore", Main.instance.GetRoleInfoById(roleId).needScore);
        DeltaDNA.DDNA.Instance.RecordEvent("unlockRoleByScore", eventBuilder);
        Main.instance.startView.mediator.isShowNewRoleTips = true;
        Main.instance.shopMediator.SetRoleLockStateById(roleId);
        Main.instance.UnlockRoleById(roleId);
        Main.instance.SetPlayerRoleId(roleId);
        initDisplayModel();
    }

    void PlayGainGiftGoldAnimation(int goldCount)
    {
        _jumpGoldCount = goldCount;
        Main.instance.mainUIMediator.ShowGainGiftGoldTips(goldCount);
        // Cancelling first restarts the shower if one is already running. An Invoke delay of 0
        // starts it without waiting.
        CancelInvoke("JumpGold");
        Invoke("JumpGold", 0);
    }

    void JumpGold()
    {
        // Each call spawns one coin and reschedules itself every 0.16 s until the count runs out.
        // For example, goldCount 3 gives three coins over 0.32 s.
        _jumpGoldCount--;
        if (_jumpGoldCount <= 0)
            CancelInvoke("JumpGold");
        else
            Invoke("JumpGold", 0.16f);
        GameObject coin = EnemyFactory.instance.GetObjectInPool(EnemyFactory.ObjectType.GOLD);
        // Each coin is detached, placed at (0, 5, 0), given an upward push of 300 and left to fall
        // under gravity.
        coin.transform.parent = null;
        coin.SetActive(true);
        coin.transform.localScale = Vector3.one;
        coin.transform.position = new Vector3(0, 5, 0);
        coin.GetComponent<Rigidbody>().useGravity = true;
        coin.GetComponent<Rigidbody>().isKinematic = false;
        coin.GetComponent<Rigidbody>().AddForce(new Vector3(0f, 300f, 0f));
    }
}
