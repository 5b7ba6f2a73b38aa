/*
 * Shows a profile on a new object. SetProfileData writes the name, the level, and the experience
 * against Global.GetTargetExp for that level. It adds one "key: value" line per stat, then a Close
 * button whose press destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ProfileUI : MonoBehaviour
{
    public static ProfileUI instance;

    void Awake()
    {
        instance = this;
    }

    public static ProfileUI ShowUI()
    {
        return new GameObject("ProfileUI").AddComponent<ProfileUI>();
    }

    public void SetProfileData(PlayerData data)
    {
        string text = data.name + "\nLevel " + data.level + "\nExp " + data.exp + "/" + Global.GetTargetExp(data.level);
        foreach (KeyValuePair<string, int> stat in data.stats)
        {
            text += "\n" + stat.Key + ": " + stat.Value;
        }
        gameObject.AddComponent<Text>().text = text;
        PopupUI.AddButton(gameObject, new ButtonStats("Close"));
    }
}
