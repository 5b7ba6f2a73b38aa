/*
 * Shows a player's name, level and picture and runs that player's turn timer. Update drains the
 * timer over Global.turnMaxTime seconds, then hides it and reports GameController.TimeOut.
 * SetProfileData fills the UI and uses polling coroutines to wait until the level and image become
 * available.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerProfile : MonoBehaviour
{
    public Text name;
    public Image image;
    public Image defaultImage;
    public Image timer;
    public Text level;
    private PlayerData pData;


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (timer != null && timer.isActiveAndEnabled)
        {
            // For example, with turnMaxTime 10 the fill drops by 0.1 per second and runs out about
            // 10 seconds after ShowTimer resets it to 1.
            timer.fillAmount -= (Time.deltaTime / Global.turnMaxTime);
            if (timer.fillAmount <= 0)
            {
                // Hiding first deactivates the timer, so TimeOut is reported once per expiry
                // rather than every frame.
                HideTimer();
                GameController.instance.TimeOut();
            }
        }
    }

    public void ShowTimer()
    {
        timer.gameObject.SetActive(true);
        timer.fillAmount = 1;
    }

    public void HideTimer()
    {
        timer.gameObject.SetActive(false);
    }

    public void SetProfileData(PlayerData data)
    {
        pData = data;
        name.text = data.name;
        if (level != null && data.level > 0)
        {
            level.text = string.Empty + data.level;
        }
        else if (level != null)
        {
            StartCoroutine(WaitForFetch());
        }
        StartCoroutine(AssignImage(data));
    }

    IEnumerator WaitForFetch()
    {
        // Polls every 0.2 seconds. A level below 1 means it has not been fetched yet.
        while (pData.level < 1)
        {
            yield return new WaitForSeconds(.2f);
        }
        level.text = string.Empty + pData.level;
    }

    IEnumerator AssignImage(PlayerData data)
    {
        while (data.image == null)
        {
            yield return new WaitForSeconds(.2f);
        }
        image.sprite = data.image;
        image.gameObject.SetActive(true);
        defaultImage.gameObject.SetActive(false);
    }

    public void OnProfilePressed()
    {
        // The profile UI opens only once a level has arrived.
        if (pData.level > 0)
        {
            ProfileUI.ShowUI().SetProfileData(pData);
        }
    }
}
