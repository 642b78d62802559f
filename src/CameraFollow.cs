/*
 * Each physics step, moves the camera vertically toward the player while keeping the height offset
 * it had at Awake. It clamps both axes to the range between minXAndY and maxXAndY.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {

	public float xMargin = 1f;
	public float yMargin = 1f;
	public float xSmooth = 8f; 
	public float ySmooth = 8f;
	public Vector2 maxXAndY;
	public Vector2 minXAndY;
	public Transform player;

	float initValue;

	void Awake () {
		// player must be assigned before Awake, because the offset measured here is the gap the
		// camera keeps.
		initValue = transform.position.y - player.position.y;
	}

	public void SetTargetPlayerObject(GameObject playerRole)
	{
		player = playerRole.transform;
	}
	
	bool CheckXMargin () {   
		return Mathf.Abs(transform.position.x - player.position.x) > xMargin;
	}
	
	bool CheckYMargin () {
		return Mathf.Abs(transform.position.y - (player.position.y + initValue)) > yMargin;
	}
	
	void FixedUpdate () {
		TrackPlayer();
	}
	
	void TrackPlayer ()  {	
		float x = transform.position.x;
		float y = transform.position.y;		
		// Inside yMargin the camera holds still. Outside it, the camera closes ySmooth × deltaTime
		// of the gap per step; for example, 8 × 0.02 closes 16% of the gap.
		if (CheckYMargin ()) {
			y = Mathf.Lerp(transform.position.y, player.position.y + initValue, ySmooth * Time.deltaTime);
		}
		
		x = Mathf.Clamp(x, minXAndY.x, maxXAndY.x);
		y = Mathf.Clamp(y, minXAndY.y, maxXAndY.y);

		transform.position = new Vector3(x, y, transform.position.z);
	}
}
