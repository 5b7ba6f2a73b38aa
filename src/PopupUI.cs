using UnityEngine;
using UnityEngine.UI;

public class PopupUI : MonoBehaviour
{
    public static PopupUI instance;

    void Awake()
    {
        instance = this;
    }

    public static PopupUI ShowUI()
    {
        return new GameObject("PopupUI").AddComponent<PopupUI>();
    }

    public void SetData(string message, params ButtonStats[] buttons)
    {
        gameObject.AddComponent<Text>().text = message;
        foreach (ButtonStats stats in buttons)
        {
            AddButton(gameObject, stats);
        }
    }

    // A button named by its label on the screen: pressing it runs its action, if any, and closes the screen.
    public static void AddButton(GameObject screen, ButtonStats stats)
    {
        GameObject go = new GameObject(stats.label);
        go.transform.SetParent(screen.transform);
        go.AddComponent<Text>().text = stats.label;
        go.AddComponent<Button>().onClick.AddListener(delegate
        {
            if (stats.action != null)
            {
                stats.action();
            }
            Destroy(screen);
        });
    }
}
