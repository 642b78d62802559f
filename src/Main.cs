/*
 * Start loads the roles table, reads the saved guide and role-piece state, takes each view's
 * mediator (calling init on every view except the start view) and hides every view except the
 * start view. It also links the player cube's callbacks and shows the start screen. StartGame,
 * OnRoleOver and OnReturnStartView move a run between the start screen, play and game over. The
 * enemy factory, enemy manager and player cube are reset at each transition. Gold, unlocked roles,
 * the selected role, role pieces and the guide flag are read from and written to PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's root: holds the scene's views and objects, builds every mediator, keeps the roles, gold
/// and guide state (saved in PlayerPrefs) and runs the flow between the start screen, a run and game over.
/// </summary>
public class Main : MonoBehaviour {

	public enum SCENE_TYPE { MORNING, DUSK, NIGHT }

	public static Main instance;

	public static string googlePlayLeaderBoardName = "leaderboard_best_score";

	public StartView startView;
	public ShopView shopView;
	public SettingView settingView;
	public EditLevelView editLevelView;
	public MainUIView mainUIView;
	public GameOverView gameOverView;
	public GoldShopView goldShopView;
	public RewardView rewardView;

	public CubeController playerCube;
	public Light scenelight;
	public AudioSource backgroundMusicEffect;
	public EnemyFactory enemyFactory;
	public EnemyManager enemyManager;

	public StartMediator startMediator;
	public ShopMediator shopMediator;
	public SettingMediator settingMediator;
	public EditLevelMediator editLevelMediator;
	public MainUIMediator mainUIMediator;
	public GameOverMediator gameOverMediator;
	public GoldShopMediator goldShopMediator;
	public RewardMediator rewardMediator;

	public List<PlayerModelVo> roleModels = new List<PlayerModelVo> ();
	/// <summary>Locked roles that gold can buy: no needed score, not the 8866 gift entry.</summary>
	public List<int> lockedRoleIds = new List<int> ();
	public PlayerModelVo currentSelectRole;
	public int rolePatCount;
	public bool _needGuide = true;

	private System.Action _tickAction;

	/// <summary>
	/// Nothing is cached: every read goes to PlayerPrefs and gives 0 when the key is unset, and
	/// every write saves at once.
	/// </summary>
	public int totalGold {
		get { return PlayerPrefs.GetInt ("totalGold"); }
		set { PlayerPrefs.SetInt ("totalGold", value); }
	}

	/// <summary>
	/// Writing through the property also saves the flag; writing the public _needGuide field
	/// directly changes only memory.
	/// </summary>
	public bool needGuide {
		get { return _needGuide; }
		set {
			_needGuide = value;
			PlayerPrefs.SetInt ("needGuide", value ? 1 : 0);
		}
	}

	void Awake () {
		instance = this;
	}

	void Start () {
		AssetsLoader.LoadTableFromLocal ("roles", OnLoadRoles);
		// The default of 1 means the guide is on until something saves a 0.
		_needGuide = PlayerPrefs.GetInt ("needGuide", 1) == 1;
		rolePatCount = PlayerPrefs.GetInt ("rolePatCount");
		StringUtil.InitStringData ();

		startMediator = startView.mediator;
		startMediator.startGameCallBack = StartGame;
		shopView.init ();
		shopMediator = shopView.mediator;
		shopMediator.startGameCallBack = StartGame;
		shopMediator.openStartViewCallBack = OnReturnStartView;
		settingView.init ();
		settingMediator = settingView.mediator;
		editLevelView.init ();
		editLevelMediator = editLevelView.mediator;
		mainUIView.init ();
		mainUIMediator = mainUIView.mediator;
		gameOverView.init ();
		gameOverMediator = gameOverView.mediator;
		goldShopView.init ();
		goldShopMediator = goldShopView.mediator;
		rewardView.init ();
		rewardMediator = rewardView.mediator;
		// These views are hidden only after their init calls, so each mediator has already wired
		// its widgets; the start view stays active for ShowView below.
		foreach (MonoBehaviour view in new MonoBehaviour[]{shopView, settingView, editLevelView, mainUIView, gameOverView, goldShopView, rewardView}) {
			view.gameObject.SetActive (false);
		}

		// The cube reports the end of a run and each score gain through these delegates, so they
		// must be set before any run starts.
		playerCube.RoleOverCallback = OnRoleOver;
		playerCube.GainScoreCallback = mainUIMediator.AddScore;
		AudioManager.instance.PlayStartSound ();
		startMediator.ShowView ();
	}

	/// <summary>roles.txt rows: id, roleName, modelResoundName, price, needScore, jumpSound, doubleJumpSound, hitSound.</summary>
	private void OnLoadRoles (string text) {
		// Commas around the list let Contains match whole ids: with "3,17" saved, ",3,17," holds
		// ",17," but not ",7,".
		string unlocked = "," + PlayerPrefs.GetString ("unlockRoleIds") + ",";
		foreach (string row in text.Split (new string[]{"\r\n"}, System.StringSplitOptions.RemoveEmptyEntries)) {
			string[] info = row.Split ('\t');
			PlayerModelVo vo = new PlayerModelVo ();
			vo.id = int.Parse (info [0]);
			vo.roleName = info [1];
			vo.modelResoundName = info [2];
			vo.price = int.Parse (info [3]);
			vo.needScore = int.Parse (info [4]);
			vo.jumpSound = info [5];
			vo.doubleJumpSound = info [6];
			vo.hitSound = info [7];
			// The gift entry and free roles are always unlocked.
			vo.isUnlock = vo.id == 8866 || (vo.price == 0 && vo.needScore == 0) || unlocked.Contains ("," + vo.id + ",");
			// Only roles with no score requirement can be bought with gold; the 8866 entry is
			// always unlocked, so it is never listed.
			if (!vo.isUnlock && vo.needScore == 0) {
				lockedRoleIds.Add (vo.id);
			}
			roleModels.Add (vo);
		}
		// When no role has the saved id (GetInt gives 0 if it is unset), the first unlocked role
		// that is not the 8866 gift entry is selected.
		currentSelectRole = GetRoleInfoById (PlayerPrefs.GetInt ("selectRoleId")) ?? roleModels.Find (r => r.isUnlock && r.id != 8866);
	}

	/// <summary>Calls action every 0.2 s from delay on.</summary>
	public void TickInv (System.Action action, float delay) {
		// Tick calls whatever action was stored last, every 0.2 s after the first delay.
		_tickAction = action;
		InvokeRepeating ("Tick", delay, 0.2f);
	}

	private void Tick () {
		_tickAction ();
	}

	public PlayerModelVo GetRoleInfoById (int id) {
		return roleModels.Find (r => r.id == id);
	}

	public void UnlockRoleById (int id) {
		GetRoleInfoById (id).isUnlock = true;
		lockedRoleIds.Remove (id);
		string ids = PlayerPrefs.GetString ("unlockRoleIds");
		// Appends to the saved comma list: "" becomes "5", then "5" becomes "5,9", matching the
		// format OnLoadRoles splits.
		PlayerPrefs.SetString ("unlockRoleIds", ids == string.Empty ? id.ToString () : ids + "," + id);
	}

	public void SetPlayerRoleId (int id) {
		currentSelectRole = GetRoleInfoById (id);
		PlayerPrefs.SetInt ("selectRoleId", id);
	}

	public void GainRolePat (int count) {
		rolePatCount += count;
		PlayerPrefs.SetInt ("rolePatCount", rolePatCount);
	}

	public void StartGame () {
		// The old groups are cleared and the cube is reset before the UI appears and spawning
		// restarts, so nothing from the previous run remains.
		enemyFactory.DestroyAllEnemys ();
		playerCube.ResetInit ();
		playerCube.isRoleOver = false;
		mainUIMediator.ShowView ();
		enemyManager.StartCreate ();
		if (needGuide) {
			mainUIMediator.ShowGuide ();
		}
	}

	private void OnRoleOver () {
		// Spawning stops before the score is handed on, so the game over panel gets the run's
		// final score.
		enemyManager.StopCreate ();
		mainUIMediator.HideView ();
		gameOverMediator.ShowView (mainUIMediator.score);
	}

	public void OnReturnStartView () {
		enemyFactory.DestroyAllEnemys ();
		playerCube.ResetInit ();
		startMediator.ShowView ();
	}
}
