/*
 * Holds the start screen's scene references and creates its StartMediator in Awake. Update limits
 * the gift check to once a second. It shows the remaining time as minutes:seconds and enables the
 * gift and its scale tween only while the gift can be claimed.
 */
using UnityEngine;

public class StartView : MonoBehaviour {

	public GameObject editLevelButton;

	public GameObject settingButton;

	public GameObject everyPlayButton;

	public GameObject commentButton;

	public GameObject rankingButton;

	public GameObject shopButton;

	public AudioSource backgroundMusic;

	public GameObject startButton;

	public GameObject gameLogo;

	public AnimationEvent buttonAnimation;

	public AnimationEvent logoAnimation;

	public Camera sceneCamera;
	
	# region 免费时间礼物相关ui

	public GameObject timeGiftContainer;

	public GameObject timeGift;

	public UILabel timeCountDown;

	# endregion
	
	public GameObject newRoleTips;

	public StartMediator mediator;

	public GameObject rankingIcon;

	public GameObject shareIcon;

	public GameObject rateIcon;
	
	void Awake () {
		mediator = new StartMediator (this);
	}
	
	float hideGiftTime = 0;

	/// <summary>
	/// refreshGiftTime starts at 0, so the first frame refreshes the gift at once, and after that
	/// it refreshes every second.
	/// </summary>
	float refreshGiftTime = 0;

	void Update () {
		// The gift countdown is refreshed once a second; the gift shows while it can be claimed.
		refreshGiftTime -= Time.deltaTime;
		if (refreshGiftTime > 0) {
			return;
		}
		refreshGiftTime = 1;
		mediator.CheckClaimGiftTime ();
		timeCountDown.text = mediator.GetMS (mediator.timeGiftCountDown);
		bool canClaim = mediator.CanClaimTimeGift ();
		timeGiftContainer.SetActive (canClaim);
		timeGift.GetComponent<TweenScale> ().enabled = canClaim;
	}

}
