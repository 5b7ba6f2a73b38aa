/*
 * Publishes itself as the static instance and builds coin animations: a new object with an Image
 * and a CoinAnimation whose curve stays at 0 from time 0 to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePlayManager : MonoBehaviour
{
    public static GamePlayManager instance;

    void Awake()
    {
        instance = this;
    }

    public CoinAnimation ShowCoinAnimation()
    {
        GameObject coin = new GameObject("Coin");
        coin.AddComponent<Image>();
        CoinAnimation animation = coin.AddComponent<CoinAnimation>();
        animation.curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0));
        return animation;
    }
}
