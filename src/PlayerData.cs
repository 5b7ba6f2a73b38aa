/*
 * Holds one player's display and progress data; PlayerProfile reads its name, level and image.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerData
{
    public Sprite image;
    public string name = string.Empty;
    public string fbid = string.Empty;
    public int exp;
    public int level = 1;
    public string userId = string.Empty;
    public Dictionary<string, int> stats = new Dictionary<string, int>();
}
