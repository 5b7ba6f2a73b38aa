using UnityEngine;

/// <summary>
/// Tween the audio source's volume.
/// </summary>

public class TweenVolume : UITweener
{
	public float from;
	public float to = 1f;

	AudioSource mSource;

	/// <summary>
	/// Cached source.
	/// </summary>

	public AudioSource audioSource
	{
		get
		{
			// Looks on this object first, then in children; when neither has one, the tweener
			// disables itself and null is returned.
			if (mSource == null)
			{
				mSource = GetComponent<AudioSource>();

				if (mSource == null)
				{
					mSource = GetComponentInChildren<AudioSource>();

					if (mSource == null)
					{
						Debug.LogError("TweenVolume needs an AudioSource to work with", this);
						enabled = false;
					}
				}
			}
			return mSource;
		}
	}

	/// <summary>
	/// Tween's current volume.
	/// </summary>

	public float volume { get { return audioSource.volume; } set { audioSource.volume = value; } }

	/// <summary>
	/// Tween the value.
	/// </summary>

	protected override void OnUpdate (float factor, bool isFinished)
	{
		volume = from * (1f - factor) + to * factor;
		// Below 0.01 the source is switched off so near-silent audio stops playing; fading back
		// above it turns the source on again.
		mSource.enabled = mSource.volume > 0.01f;
	}

	/// <summary>
	/// Start the tweening operation.
	/// </summary>

	static public TweenVolume Begin (GameObject go, float duration, float targetVolume)
	{
		TweenVolume comp = UITweener.Begin<TweenVolume>(go, duration);
		comp.from = comp.volume;
		comp.to = targetVolume;

		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
