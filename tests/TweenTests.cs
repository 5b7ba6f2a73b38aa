/*
 * Checks camera, rotation and volume tweens by resetting a shared clock and advancing it in fixed
 * steps, then asserting the values each tween reaches, that finished tweens disable themselves,
 * and how zero durations and missing components are handled.
 */
using UnityEngine;
using Xunit;

public class TweenTests
{
    [Fact]
    public void CameraTweensReachHalfwayAndTheEndOrTheEndAtOnceWithNoDuration()
    {
        Engine.Reset();
        GameObject go = new GameObject("Camera");
        TweenFOV fov = TweenFOV.Begin(go, 1, 90);
        TweenOrthoSize ortho = TweenOrthoSize.Begin(go, 1, 10);
        // Halfway values of 75 and 7.5 imply starting values of 60 and 5, since 60 + 0.5 × (90 −
        // 60) = 75.
        Engine.Run(0.5f);
        Assert.Equal(75, go.GetComponent<Camera>().fieldOfView, 2);
        Assert.Equal(7.5, go.GetComponent<Camera>().orthographicSize, 2);
        Engine.Run(0.5f);
        Assert.Equal(90, go.GetComponent<Camera>().fieldOfView, 2);
        Assert.Equal(10, go.GetComponent<Camera>().orthographicSize, 2);
        Assert.False(fov.enabled || ortho.enabled);
        GameObject other = new GameObject("Camera2");
        // With zero duration, Begin is expected to apply the target at once and leave the tween
        // disabled.
        Assert.False(TweenFOV.Begin(other, 0, 90).enabled || TweenOrthoSize.Begin(other, 0, 10).enabled);
        Assert.Equal(90, other.GetComponent<Camera>().fieldOfView);
        Assert.Equal(10, other.GetComponent<Camera>().orthographicSize);
    }

    [Fact]
    public void ARotationFrom350To10DegreesTurnsThroughZero()
    {
        Engine.Reset();
        GameObject go = new GameObject("Spinner");
        go.transform.localRotation = Quaternion.Euler(new Vector3(0, 350, 0));
        TweenRotation.Begin(go, 1, Quaternion.Euler(new Vector3(0, 10, 0)));
        Engine.Run(0.25f);
        // A quarter of the 20-degree short path through zero is 5 degrees, so 350 becomes 355
        // rather than turning backwards toward 10.
        Assert.Equal(355, go.transform.localRotation.eulerAngles.y, 1);
        Engine.Run(0.75f);
        Assert.Equal(10, go.transform.localRotation.eulerAngles.y, 1);
    }

    [Fact]
    public void AVolumeFadeSwitchesTheSourceOffUnderOneHundredthAndNoSourceIsAnError()
    {
        Engine.Reset();
        GameObject go = new GameObject("Music");
        AudioSource source = go.AddComponent<AudioSource>();
        TweenVolume.Begin(go, 1, 0);
        Engine.Run(0.95f);
        // The source must still be enabled just before the fade ends.
        Assert.True(source.enabled);
        Engine.Run(0.05f);
        Assert.Equal(0, source.volume);
        Assert.False(source.enabled);
        TweenVolume silent = new GameObject("Silent").AddComponent<TweenVolume>();
        // Reading audioSource on an object without an AudioSource is expected to log an error and
        // disable the tween.
        string log = Play.Log(() => Assert.Null(silent.audioSource));
        Assert.Contains("TweenVolume needs an AudioSource", log);
        Assert.False(silent.enabled);
    }
}
