/*
 * Holds debug options for one lazily created CheatTool, read from local properties when it is
 * first built. It also keeps a table of texts that a CheatUI in the scene shows, and has shortcuts
 * that send stage and challenge completion commands without playing.
 */
using Game.Api.Effects;
using Game.Data.Challenge;
using Game.Logic.Gameplay.GameModes;
using Game.PlayerData;
using Game.Utils;
using Game.Utils.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class CheatTool
{
	private static CheatTool instance;
	private Dictionary<string, string> texts;
	public bool DebugColor;
	public bool AutoComplete;
	public bool? AutoTutorial;
	public bool SkipCheckStates;
	public string CustomBlueprintId;
	public bool PlayRandoms = false;
	public bool PlayStages = false;
	public GameModes GameMode;

	private CheatUI cheatUI;

	/// <summary>
	/// Comparing with true means only a stored true turns an option on; SkipCheckStates and
	/// GameMode ignore stored values.
	/// </summary>
	public CheatTool()
	{
		texts = new Dictionary<string, string>();
		AutoComplete = Game.Settings.LocalProperties.GetBool("cheat.autoComplete")==true;
		DebugColor = Game.Settings.LocalProperties.GetBool("cheat.debugColor")==true;
		CustomBlueprintId = Game.Settings.LocalProperties.GetString("cheat.customBlueprintId") ?? string.Empty;
		AutoTutorial = Game.Settings.LocalProperties.GetBool("cheat.autoTutorial")==true;
		SkipCheckStates = true;
		PlayRandoms = Game.Settings.LocalProperties.GetBool("cheat.playRandoms")==true;
		PlayStages = Game.Settings.LocalProperties.GetBool("cheat.playStages")==true;
		GameMode = GameModes.NONE;
	}

	public static CheatTool Instance
	{
		get
		{
			if (instance == null)
				instance = new CheatTool();
			return instance;
		}
	}

	/// <summary>
	/// Must run after a CheatUI exists in the scene; without one, SetText drops every text.
	/// </summary>
	public void Init()
	{
		cheatUI = UnityEngine.Object.FindObjectOfType<CheatUI>();
		if (cheatUI != null)
		{
			cheatUI.Enabled = Game.Settings.LocalProperties.GetBool("cheat.enabled")==true;
		}
	}

	public string GetText(string name)
	{
		if (texts.ContainsKey(name))
		{
			return texts[name];
		}
		return string.Empty;
	}

	public void SetText(string name, string text)
	{
		if (cheatUI != null)
		{
			texts[name] = text;
			cheatUI.SetDirty();
		}
	}

	/// <summary>
	/// State is read again after activation, so completion is sent only if the stage now reports
	/// Activated. onStageCompleted runs right after the command is sent, not on a reply, and finishing
	/// the island's last stage switches the game to Main.
	/// </summary>
	public void CompleteStage(Stage stage, System.Action onStageCompleted)
	{
		Debug.Log("Cheat stage");
		if (stage.State == StageState.Deactivated)
			GameInstances.commandsManager.ActivateStage(stage.Id, null, null);
		if (stage.State == StageState.Activated)
		{
			var data = new StageCompletedData(stage.Id, 3);
			GameInstances.commandsManager.CompleteStage(data, null, null);
			onStageCompleted();

			if (stage.Number == stage.Island.Stages.Count)
			{
				Garvotor.Utils.MonoBehaviourSingleton<Game.Logic.GameLogic>.Instance.SwitchToState(Game.Logic.GameState.Main);
			}
		}
	}
	
	public void CompleteRandomLevel()
	{
		GameInstances.commandsManager.CompleteChallenge(true, 0, false, 
		(List<IEffect> effs) => {

		}, null
		);
	}
}
