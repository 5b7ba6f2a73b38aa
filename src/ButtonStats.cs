/*
 * Pairs a button's label with the optional action it runs.
 */
using System;

public class ButtonStats
{
    public string label;
    public Action action;

    public ButtonStats(string label, Action action = null)
    {
        this.label = label;
        this.action = action;
    }
}
