using UnityEngine;

/// <summary>
/// Sits on the shop's roles container. A drag moves the container along local x, then the nearest
/// active child is snapped to the centre (container x = -child x).
/// </summary>
public class ChildCenterInScrollView : MonoBehaviour {
	public GameObject centerChild;

	public System.Action ChildOnCenterChangedCallBack;

	/// <summary>Setting it centres child i without the callback.</summary>
	public int CenterIndex {
		set { Center (value); }
	}

	void OnDrag (Vector2 delta) {
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3 (p.x + delta.x, p.y, p.z);
		int nearest = -1;
		float best = float.MaxValue;
		for (int i = 0; i < transform.childCount; i++) {
			Transform child = transform.GetChild (i);
			float distance = Mathf.Abs (transform.localPosition.x + child.localPosition.x);
			if (child.gameObject.activeSelf && distance < best) {
				best = distance;
				nearest = i;
			}
		}
		if (nearest < 0) {
			return;
		}
		GameObject old = centerChild;
		Center (nearest);
		if (centerChild != old && ChildOnCenterChangedCallBack != null) {
			ChildOnCenterChangedCallBack ();
		}
	}

	private void Center (int index) {
		centerChild = transform.GetChild (index).gameObject;
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3 (-centerChild.transform.localPosition.x, p.y, p.z);
	}
}
