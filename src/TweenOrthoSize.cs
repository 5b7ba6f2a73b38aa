using UnityEngine;

/// <summary>
/// Tween the orthogonal size of the camera.
/// </summary>

[RequireComponent(typeof(Camera))]
public class TweenOrthoSize : UITweener
{
	public float from;
	public float to;

	Camera mCam;

	/// <summary>
	/// Camera that's being tweened.
	/// </summary>

	public Camera cachedCamera { get { if (mCam == null) mCam = GetComponent<Camera>(); return mCam; } }

	/// <summary>
	/// Current, orthogonal size of the camera.
	/// </summary>

	public float orthoSize { get { return cachedCamera.orthographicSize; } set { cachedCamera.orthographicSize = value; } }

	/// <summary>
	/// Tween the value.
	/// </summary>

	protected override void OnUpdate (float factor, bool isFinished) { cachedCamera.orthographicSize = from * (1f - factor) + to * factor; }

	/// <summary>
	/// Start the tweening operation.
	/// </summary>

	static public TweenOrthoSize Begin (GameObject go, float duration, float to)
	{
		TweenOrthoSize comp = UITweener.Begin<TweenOrthoSize>(go, duration);
		// Starts from the present size, e.g. from 5 toward 10 gives 7.5 at factor 0.5.
		comp.from = comp.orthoSize;
		comp.to = to;

		// A zero or negative duration snaps to the target size and stops the tweener at once.
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
