/*
 * Moves a UI image from a start position to a target over time, keeping it hidden until a delay
 * runs out; Update interpolates each frame and can destroy the object at the end.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinAnimation : MonoBehaviour {

    public GameObject target;

    public AnimationCurve curve;

    private bool running;

    private Vector3 targetPos;
    private Vector3 startPos;

    private float timer;

    public float delay;

    private bool destroyOnFinish;

    public float speed = 1;

    void Start()
    {
       GetComponent<Image>().enabled = false;
        startPos = transform.position;
        if(target != null)
        {
            SetTargetPostion(target.transform.position);
        }
    }

    public void SetTargetPostion(Vector3 pos)
    {
        targetPos = pos;
    }

    public CoinAnimation SetPos(Vector3 start,Vector3 end)
    {
        startPos = transform.position = start;
        targetPos = end;
        return this;
    }

    public void DestroyOnFinish()
    {
        destroyOnFinish = true;
    }

    void Update()
    {
        
        // The delay keeps counting down after it expires, but the running flag makes the image
        // show only once.
        delay -= Time.deltaTime;
        if (delay <= 0 && !running)
        {
            running = true;
            GetComponent<Image>().enabled = true;
        }
        if (!running) return;
        // The timer goes from 0 to 1, so with a speed of 2 the move takes half a second.
        timer += Time.deltaTime * speed;
        if (timer >= 1)
        {
            timer = 1;
            running = false;
            enabled = false;
            if (destroyOnFinish)
            {
                Destroy(gameObject);
            }
        }

        transform.position = Vector3.Lerp(startPos, targetPos, timer);

        // This bends the path sideways: with a curve value of 0.5 and an x span of 100, x is
        // reduced by 50.
        transform.position -= Vector3.right * (targetPos.x - startPos.x) * curve.Evaluate(timer);

       
    }
}
