// Stand-in for NGUI's UITweener: only what TweenFOV, TweenOrthoSize, TweenRotation and TweenVolume call.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    float factor;

    /// <summary>Gets or adds T on go and starts it from the beginning.</summary>
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.duration = duration;
        comp.factor = 0;
        comp.enabled = true;
        return comp;
    }

    protected void Update()
    {
        factor += duration > 0 ? Time.deltaTime / duration : 1;
        if (factor < 1) Sample(factor, false);
        else
        {
            Sample(1, true);
            enabled = false;
        }
    }

    public void Sample(float factor, bool isFinished) => OnUpdate(factor, isFinished);

    protected abstract void OnUpdate(float factor, bool isFinished);
}
