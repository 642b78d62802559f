/*
 * Runs the start screen's logic for the StartView that creates it. It wires the view's buttons,
 * plays the button and logo animations, and opens the shop, level editor, settings, leaderboard or
 * store page. It also keeps a timed gift: the last claim time is saved in PlayerPrefs as DateTime
 * ticks, and the view calls CheckClaimGiftTime once a second to recompute the countdown. A claim
 * is allowed at zero, grants 10 to 29 gold and restarts a 30-minute wait. The new-role tip flag is
 * also kept in PlayerPrefs and is cleared when the shop opens.
 */
using UnityEngine;

public class StartMediator {
	private StartView _view;
	
	public System.Action startGameCallBack;

	private bool _isShowNewRoleTips = false;

	public int timeGiftCountDown = 0;

	/// <summary>
	/// Holds the ticks of the last claim, or of this launch when no claim was ever saved.
	/// </summary>
	private long _prevClaimTime = 0;
	
	/// <summary>
	/// Holds the seconds between claims. Only a launch with no saved claim uses 120 instead.
	/// </summary>
	private int claimWaitSeconds = 30 * 60;

	public bool isPlayingMusic = true;
	
	public StartMediator(StartView view){
		_view = view;
		init ();
	}

	public void init(){
		// The start and shop buttons are not wired here. ShowView wires them each time the screen
		// is shown, because their handlers unwire themselves on the first click.
		UIEventListener.Get (_view.editLevelButton).onClick = OnOpenEditLevelPanel;
		UIEventListener.Get (_view.settingButton).onClick = OnOpenSetSettingPanel;
		UIEventListener.Get (_view.everyPlayButton).onClick = OnOpenEveryPlay;
		UIEventListener.Get (_view.rankingButton).onClick = OnOpenRankingPanel;
		UIEventListener.Get (_view.timeGift).onClick = OnClaimTimeGift;
		initTipsData ();
		ReadClaimGiftTime ();
	}

	private void OnClaimTimeGift(GameObject go){
		if (CanClaimTimeGift ()) {
			ClaimTimeGift ();
		}
	}
	
	private void OnOpenEditLevelPanel(GameObject go){
		playClickSound ();
		HideView ();
		Main.instance.playerCube.gameObject.SetActive (false);
		Main.instance.editLevelMediator.Show ();
	}

	private void OnOpenSetSettingPanel(GameObject go){
		playClickSound ();
		Main.instance.settingMediator.ShowView ();
	}

	/// <summary>
	/// Clears only these three handlers, so the edit level, gift, start and shop handlers stay in
	/// place.
	/// </summary>
	public void removeListener(){
		UIEventListener.Get (_view.settingButton).onClick = null;
		UIEventListener.Get (_view.everyPlayButton).onClick = null;
		UIEventListener.Get (_view.rankingButton).onClick = null;
	}


	private void initTipsData(){
		if(!PlayerPrefs.HasKey("isShowNewRoleTips")){
			// This goes through the setter, so the first run also writes 0 to PlayerPrefs.
			isShowNewRoleTips = false;
		}else{
			this._isShowNewRoleTips = PlayerPrefs.GetInt("isShowNewRoleTips")!=0;
		}
	}

	public bool isShowNewRoleTips{
		get{
			return _isShowNewRoleTips;
		}
		set{
			this._isShowNewRoleTips = value;
			int _value = value?1:0;
			PlayerPrefs.SetInt("isShowNewRoleTips",_value);
		}
	}
	
	public void OnStartGame(GameObject go){
		// Clearing the handler first stops a second click from restarting the animation before
		// StartGame runs. ShowView wires it again.
		UIEventListener.Get (_view.startButton).onClick = null;
		playClickSound ();
		_view.buttonAnimation.SkipUIFinish ();
		// The game starts only once the button animation reports it has finished, through this
		// callback.
		_view.buttonAnimation.UIAnimationPlayOverCallBack = StartGame;
		_view.buttonAnimation.Play ();
		PlayLogoAnimation ();
	}
	
	public bool CanClaimTimeGift(){
		// Zero or below means the gift can be claimed. CheckClaimGiftTime sets the countdown to 0
		// once the wait has passed.
		if (timeGiftCountDown <= 0) {
			return true;
		}
		return false;
	}

	public void ClaimTimeGift(){
		// Resets the wait to the full 30 minutes, because a first launch may have shortened it to
		// 120 s.
		claimWaitSeconds = 30*60;
		playClickSound ();
		resetGiftToLockState ();
		WriteClaimGiftTime ();
		// The countdown starts full at once, so CanClaimTimeGift is false even before the next
		// recompute.
		timeGiftCountDown = claimWaitSeconds;
		int tips = Random.Range(10,30);
		Main.instance.mainUIMediator.PlusGold (tips);
		Main.instance.rewardMediator.ShowAddGoldsTips (tips);
	}

	public void WriteClaimGiftTime(){
		// The ticks are stored as a string because PlayerPrefs has no long type, and
		// ReadClaimGiftTime parses them back.
		_prevClaimTime = System.DateTime.Now.Ticks;
		string time = System.DateTime.Now.Ticks.ToString();
		PlayerPrefs.SetString ("claimGiftTime", time);
	}

	private void ReadClaimGiftTime(){
		if (!PlayerPrefs.HasKey ("claimGiftTime")) {
			// With no saved claim, the first gift becomes claimable 120 s after this launch.
			timeGiftCountDown = 120;
			claimWaitSeconds = 120;
			_prevClaimTime = System.DateTime.Now.Ticks;
		} else {
			string saveTimeTicks = PlayerPrefs.GetString ("claimGiftTime");
			// long.Parse throws if the saved string is not a number.
			_prevClaimTime = long.Parse(saveTimeTicks);
			CheckClaimGiftTime();
		}
	}
	
	public void CheckClaimGiftTime(){
		int seconds = 0;
		long nowTicks = System.DateTime.Now.Ticks;
		// For example, 3,000,000,000 ticks elapsed is 300 s, leaving 1800 - 300 = 1500. If the
		// clock went backwards, seconds is negative and the countdown exceeds the wait.
		seconds = (int)((nowTicks - _prevClaimTime)/ System.TimeSpan.TicksPerSecond);
		// An elapsed time exactly equal to the wait gives a countdown of 0, which is also
		// claimable.
		if (seconds > claimWaitSeconds) {
			timeGiftCountDown = 0;
		} else {
			timeGiftCountDown = claimWaitSeconds - seconds;
		}
	}

	/// <summary>
	/// Formats seconds as minutes:seconds with two-digit seconds, so 1500 gives 25:00 and 65 gives
	/// 1:05. Minutes are neither padded nor capped.
	/// </summary>
	public string GetMS(int sourceSeconds){
		string result = string.Empty;
		//分钟
		int minutes = Mathf.FloorToInt(sourceSeconds/60);
		//秒
		int seconds = sourceSeconds-minutes*60;
		
		string format = seconds<=9?"{0}:0{1}":"{0}:{1}";
		result =  string.Format(format,minutes,seconds);
		return result;
	}
	
	/// <summary>
	/// startGameCallBack must be assigned before the start button is used, or this call throws.
	/// </summary>
	public void StartGame(){
 		HideView ();
		startGameCallBack ();
	}

	private void UpdateMusicToggle(){
		if (!isPlayingMusic) {
			_view.backgroundMusic.Stop ();
		} else {
			_view.backgroundMusic.Play ();
		}
	}

	public void ChangeBackgroundMusicBy(Main.SCENE_TYPE type){
		string name = string.Empty;
		switch (type) {
		// DUSK shares the morning clip with MORNING.
		case Main.SCENE_TYPE.DUSK:
			name = "morning";
			break;
		case Main.SCENE_TYPE.MORNING:
			name = "morning";
			break;
		case Main.SCENE_TYPE.NIGHT:
			name = "night";
			break;
		default:
			break;
		}
		string path = "sounds/8bit/" + name;
		AudioClip clip = Resources.Load (path) as AudioClip;
		_view.backgroundMusic.clip = clip;
		// After the clip swap, Play or Stop is called according to isPlayingMusic.
		UpdateMusicToggle ();
	}

	private void playClickSound(){
		AudioManager.instance.Play("button", 4f);
	}
	
	private void OnOpenShopPanel(GameObject go){
		// Works like OnStartGame: the handler unwires itself, and OpenShop runs when the button
		// animation ends.
		UIEventListener.Get (_view.shopButton).onClick = null;
   		playClickSound ();
		_view.buttonAnimation.SkipUIFinish ();
		_view.buttonAnimation.UIAnimationPlayOverCallBack = OpenShop;
		_view.buttonAnimation.Play ();
		PlayLogoAnimation ();
	}

	private void OpenShop(){
		// Opening the shop counts as seeing the new-role tip, so the saved flag is cleared.
		if (isShowNewRoleTips) {
			isShowNewRoleTips = false;
			_view.newRoleTips.SetActive(false);
		}
		HideView ();
		Main.instance.playerCube.gameObject.SetActive (false);
		Main.instance.playerCube.playerShadows.SetActive(false);
		Main.instance.shopMediator.ShowView ();
	}

	private void OnOpenCommentPanel(GameObject go){
		playClickSound ();
	}
	
	private void OnOpenRankingPanel(GameObject go){
		playClickSound ();
		SA_Singleton<GooglePlayManager>.Instance.ShowLeaderBoard (Main.googlePlayLeaderBoardName);
	}

	private void OnOpenEveryPlay(GameObject go){
		playClickSound ();
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.melvifen.whatsjumping");
	}
	
	public void ShowView(bool isStartView = true){
		// Wires the start and shop buttons again, since their own handlers cleared them on the
		// previous click.
		UIEventListener.Get (_view.shopButton).onClick = OnOpenShopPanel;
		UIEventListener.Get (_view.startButton).onClick = OnStartGame;
		// isStartView only controls whether the game logo is visible.
		_view.gameLogo.SetActive (isStartView);
		_view.gameObject.SetActive (true);
		PlayButtonAnimation ();
		PlayLogoIn ();
		if (isShowNewRoleTips) {
			_view.newRoleTips.SetActive(true);
		} else {
			_view.newRoleTips.SetActive(false);
		}
	}

	private void resetGiftToLockState(){
		_view.timeGiftContainer.SetActive (false);
		// Puts the gift back to a fixed 1.2 scale with its TweenScale off. StartView.Update turns
		// the tween back on once the gift can be claimed.
		_view.timeGift.transform.localScale = new Vector3 (1.2f, 1.2f, 1.2f);
		_view.timeGift.GetComponent<TweenScale> ().enabled = false;
	}
	
	public void HideView(){
		_view.gameObject.SetActive (false);
	}

	private void PlayButtonAnimation(){
		_view.buttonAnimation.Play ();
	}

	private void PlayLogoIn(){
		_view.logoAnimation.Play ();
		_view.logoAnimation.animator.Play ("logoIn");
	}

	private void PlayLogoAnimation(){
		_view.logoAnimation.Play ();
		_view.logoAnimation.animator.Play ("logoOut");
	}

	
}
