using UnityEngine;

/// <summary>Turns its object about Y while enabled.</summary>
public class Spin : MonoBehaviour {
	// Degrees per second.
	public float speed = 90f;

	void Update () {
		transform.localEulerAngles += new Vector3 (0, speed * Time.deltaTime, 0);
	}
}
