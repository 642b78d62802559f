/*
 * Holds the game over panel's widgets; init builds the mediator, which wires both buttons and
 * fills the labels.
 */
using UnityEngine;

public class GameOverView : MonoBehaviour {
	public UILabel overScoreLabel;
	public UILabel bestScoreLabel;
	public UILabel gameOverTitle;
	public GameObject restartButton;
	public GameObject homeButton;

	public GameOverMediator mediator;

	public void init(){
		mediator = new GameOverMediator(this);
	}
}
