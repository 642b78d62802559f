/*
 * Holds the shop screen's scene references and runs its timed effects, while the ShopMediator
 * built in init does the shop logic. Update casts a ray on a left click and, if it hits the gift
 * layer, asks the mediator to unlock a random role. The random unlock runs as a chain of delayed
 * Invoke calls. The gift effect is hidden after 3 s, the roles move on at 1.6 s, and at 1.8 s the
 * button listeners, drag collider, button animation and the role object are restored.
 */
using UnityEngine;

public class ShopView : MonoBehaviour {
	public GameObject PlayButton;
	public GameObject randomUnlockRoleButton;
	public GameObject unlockButton;
	public GameObject returnHomeButton;
	public GameObject openPayButton;
	public UILabel roleName;
	public UILabel like;
	public GameObject priceContainer;
	public UILabel price;
	public GameObject needScoreContainer;
	public UILabel needScore;
	public UILabel needScoreText;
	public UICenterOnChild centerOnChild;
	public ChildCenterInScrollView childCenter;
	public Material lockMaterial;
	public GameObject lockSign;
	public GameObject rolesPlant;
	public GameObject rolesContainer;

	public ShopMediator mediator;

	public AnimationEvent buttonUiAnimation;

	public UILabel unlockRoleNumberLabel;

	public GameObject noAdsButton;

	public GameObject unlockRoleEffect;

	public GameObject dragCollider;

	public Camera sceneCamera;
	private Ray _ray;

	/// <summary>
	/// Update ignores clicks while mediator is null, so nothing reacts to the gift until init has
	/// run.
	/// </summary>
	public void init(){
		mediator = new ShopMediator(this);
	}

	private void Update(){
		if (Input.GetMouseButtonDown(0)){//0左键 1右键
			if(mediator!=null&&mediator.CanRandomUnlockRole()){
				if(dragCollider!=null&&dragCollider.activeSelf){
					_ray = sceneCamera.ScreenPointToRay(Input.mousePosition);
					// The mask keeps only the "gift" layer, and the ray is 100 units long.
					if (Physics.Raycast(_ray, 100, 1 << LayerMask.NameToLayer("gift"))) {
						mediator.OnRandomUnlockRole(null);
					}
				}
			}
		}
	}

	public void PlayUnlockRoleEffect(){
		// Turning the effect off and then on restarts it even if it is already showing, and the
		// pending hide is reset so it lasts 5 s from the latest call.
		unlockRoleEffect.SetActive(false);
		unlockRoleEffect.SetActive(true);
		CancelInvoke("HideEffect");
		Invoke("HideEffect", 5);
	}
	
	private void HideEffect(){
		CancelInvoke("HideEffect");
		unlockRoleEffect.SetActive(false);
	}
	
	public void UnlockRoleMode(){
		CancelInvoke("WaitUnlockRoleMode");
		// Calls made within 0.8 s of each other collapse into one lock-state update, which uses
		// whichever child is centred when the delay ends.
		Invoke("WaitUnlockRoleMode", 0.8f);
	}
	
	public void WaitUnlockRoleMode(){
		CancelInvoke ("WaitUnlockRoleMode");
		mediator.SetRoleLockState (childCenter.centerChild.transform);
	}

	public void RandomUnlockRoleEffect(){
		Main.instance.playerCube.gainGiftEffect.transform.position = Vector3.zero;
		Main.instance.playerCube.gainGiftEffect.SetActive (false);
		Main.instance.playerCube.gainGiftEffect.SetActive (true);
		CancelInvoke ("EffectPlayOver");
		Invoke("EffectPlayOver",3f);
		CancelInvoke ("MoveRolesToNextPosition");
		Invoke("MoveRolesToNextPosition",1.6f);
		CancelInvoke ("ResetRandomUnlockRoleGift");
		Invoke("ResetRandomUnlockRoleGift",1.8f);
	}
	
	private void EffectPlayOver(){
		Main.instance.playerCube.gainGiftEffect.SetActive (false);
	}
	
	private void MoveRolesToNextPosition(){
		mediator.MoveAllRolesToNextPosition ();
	}
	
	private void ResetRandomUnlockRoleGift(){
		mediator.AddButtonsListener ();
		dragCollider.SetActive (true);
		buttonUiAnimation.Play ();
		// FindChild looks only at direct children of the centring object, matched by the name
		// "8866".
		Transform lockRole = childCenter.transform.FindChild("8866");
		lockRole.gameObject.SetActive (true);
	}
}
