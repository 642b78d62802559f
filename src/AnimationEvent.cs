using UnityEngine;

/// <summary>
/// Plays a UI or player animation whose clips are missing art. Play runs the clip in and reaches
/// its finish point (UIFinish) after a short time; after SkipUIFinish it plays on out to its end
/// (UIAnimationPlayOver, once). No clip fires these events, so Play schedules them itself.
/// </summary>
public class AnimationEvent : MonoBehaviour {
	public Animator animator;

	public System.Action StopInFirstFrameCallBack;

	public System.Action UIFinishCallBack;

	public System.Action UIAnimationPlayOverCallBack;

	// Seconds from the start to the finish point, and again from there to the end.
	public float duration = 0.3f;

	private bool _skipUIFinish = false;

	/// <summary>The next Play runs on past the finish point to the end.</summary>
	public void SkipUIFinish () {
		_skipUIFinish = true;
	}

	public void Play () {
		CancelInvoke ();
		if (StopInFirstFrameCallBack != null) {
			StopInFirstFrameCallBack ();
		}
		Invoke ("UIFinish", duration);
	}

	private void UIFinish () {
		if (UIFinishCallBack != null) {
			UIFinishCallBack ();
		}
		if (_skipUIFinish) {
			Invoke ("UIAnimationPlayOver", duration);
		}
	}

	private void UIAnimationPlayOver () {
		// Cleared before the call, so a later Play without SkipUIFinish never fires it again.
		_skipUIFinish = false;
		System.Action callBack = UIAnimationPlayOverCallBack;
		UIAnimationPlayOverCallBack = null;
		if (callBack != null) {
			callBack ();
		}
	}

	public void PlayPlayerAnimation () {
		if (animator != null) {
			animator.Play ("land");
		}
	}
}
