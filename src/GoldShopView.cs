/*
 * Holds the gold shop's widgets; init builds its mediator, which wires the close button and sets
 * the title.
 */
using UnityEngine;

/// <summary>The gold shop ("pay panel").</summary>
public class GoldShopView : MonoBehaviour {
	public UILabel goldShopGoldLabel;
	public UILabel goldShopTitle;
	public GameObject closeGoldShopButton;

	public GoldShopMediator mediator;

	public void init(){
		mediator = new GoldShopMediator(this);
	}
}
