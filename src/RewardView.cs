/*
 * Holds two labels and a close button; init creates a RewardMediator around this view.
 */
using UnityEngine;

public class RewardView : MonoBehaviour {
	public UILabel rewardTips;
	public UILabel rewardTitle;
	public GameObject closeRewardButton;

	public RewardMediator mediator;

	public void init(){
		mediator = new RewardMediator(this);
	}
}
