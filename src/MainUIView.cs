/*
 * Holds the HUD's widget references; init creates the MainUIMediator, whose constructor reads
 * guideButton and guideText, so set them first.
 */
using UnityEngine;

/// <summary>The in-game HUD.</summary>
public class MainUIView : MonoBehaviour {
	public UILabel scoreLabel;
	public UILabel goldLabel;
	public UILabel giftGoldTips;
	public GameObject guideButton;
	public UILabel guideText;

	public MainUIMediator mediator;

	public void init(){
		mediator = new MainUIMediator(this);
	}
}
