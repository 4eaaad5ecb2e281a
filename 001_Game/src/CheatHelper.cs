/*
 * Base for sets of cheat buttons in the CheatUI panel. The constructor caches both singletons and
 * registers the buttons. Finish and Destroy both remove everything under the subclass's Group.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public abstract class CheatHelper
{
    protected CheatTool cheatTool;

    protected CheatUI cheatUI;

    protected abstract string Group { get; }

	public CheatHelper()
	{
        cheatTool = CheatTool.Instance;
        cheatUI = CheatUI.Instance;
        // AddCheatButtons runs from this base constructor, so a subclass override sees its field
        // initializers but not anything its own constructor body sets.
        AddCheatButtons();
    }

    protected abstract void AddCheatButtons();

    public void Finish()
    {
        RemoveCheatButtons();
    }

    public void Destroy()
    {
        RemoveCheatButtons();
    }

    protected void AddButton(string name, Action onPress, string group)
    {
        cheatUI.AddButton(name, onPress, group);
    }

    protected void RemoveButton(string name, string group)
    {
        cheatUI.RemoveButton(name, group);
    }

    protected virtual void RemoveCheatButtons()
    {
        cheatUI.RemoveGroup(Group);
    }

    private void OnCloseUI()
    {
        cheatUI.Enabled = false;
    }
}
