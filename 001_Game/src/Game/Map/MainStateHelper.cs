/*
 * Builds the "Main" group of the debug cheat panel: buttons and text inputs whose handlers flip
 * flags on cheatTool, change global state or call game singletons. Each toggle handler follows the
 * same pattern. It changes a value, then calls its matching Set...Text method, which rewrites the
 * button's label from the current value. AddCheatButtons calls those same Set...Text methods once,
 * so the labels match the stored flags as soon as the panel opens. The other handlers act
 * directly: they clear caches and saved prefs, restart the app, open the editor or a model preview
 * for a typed blueprint id, complete many stages, or cycle the time scale and game mode.
 */
using Game.Blueprints;
using Game.Facades;
using Game.Logic;
using Game.Logic.Gameplay.GameModes;
using Game.Settings;
using Game.UI;
using Garvotor.UI;
using Garvotor.Utils;
using UnityEngine;

namespace Game.Map
{
    public class MainStateHelper : CheatHelper
    {
        private const string CHEAT_GROUP = "Main";

        private const int MAX_TIME_SCALE = 8;

        private const float MIN_TIME_SCALE = 0.5f;

        private const int DEFAULT_TIME_SCALE = 1;

        protected override string Group => CHEAT_GROUP;

        protected override void AddCheatButtons()
        {
            AddButton("CloseUI", OnCloseUI, CHEAT_GROUP);
            AddButton("Clear all data", OnClearAllData, CHEAT_GROUP);
            AddButton("Clear Cache", OnClearCache, CHEAT_GROUP);
            // The input is prefilled from cheatTool.CustomBlueprintId, and the Editor and Preview
            // handlers read this field.
            cheatUI.AddInputText("BlueprintId", null, CHEAT_GROUP, cheatTool.CustomBlueprintId);
            AddButton("Editor", OnEditor, CHEAT_GROUP);
            AddButton("Preview", OnPreview, CHEAT_GROUP);
            AddButton("AutoComplete", OnStageAuto, CHEAT_GROUP);
            // Each label is written only after its button has been added, because SetText
            // addresses the button by the same key that AddButton used.
            SetAutoCompleteText();
            AddButton("Tutorial", OnAutoTutorial, CHEAT_GROUP);
            AddButton("PlayRandoms", OnPlayRandoms, CHEAT_GROUP);
            AddButton("PlayStages", OnPlayStages, CHEAT_GROUP);
            AddButton("TimeScale", OnTimeScale, CHEAT_GROUP);
            AddButton("GameMode", OnGameMode, CHEAT_GROUP);
            AddButton("Debugcolor", OnDebugColor, CHEAT_GROUP);
            SetDebugColorText();
            SetAutoTutorialText();
            SetPlayRandomsText();
            SetPlayStagesText();
            SetTimeScaleText();
            SetGameModeText();
            // The proxy field starts with the proxy name already stored in GameSettings, which may
            // be empty.
            cheatUI.AddInputText("Proxy", null, CHEAT_GROUP, GameSettings.ProxyName);
            AddButton("UseProxy", OnUseProxy, CHEAT_GROUP);
            SetUseProxyText();
            cheatUI.AddInputText("CompleteManyStages", null, CHEAT_GROUP, string.Empty);
            AddButton("CompleteStages", OnCompleteStages, CHEAT_GROUP);
        }

        private void OnCloseUI()
        {
            cheatUI.Enabled = false;
        }

        private void OnClearAllData()
        {
            // Order matters here: the panel is closed and the blueprint cache and all PlayerPrefs
            // are wiped before RestartApp, so the restarted app starts from empty local data.
            Finish();
            cheatUI.Enabled = false;
            MonoBehaviourSingleton<BlueprintsManager>.Instance.ClearCache();
            PlayerPrefs.DeleteAll();
            MonoBehaviourSingleton<GameLogic>.Instance.RestartApp();
        }

        private void OnClearCache()
        {
            MonoBehaviourSingleton<BlueprintsManager>.Instance.ClearCache();
        }

        private void OnCompleteStages()
        {
            // Input that is empty or not an integer is ignored without any message.
            if (int.TryParse(cheatUI.GetInputTextValue("CompleteManyStages"), out int completeManyStages))
            {
                // The callback passed third runs when the stages are done; it shows a success
                // popup, and the popup's callback restarts the app.
                Utils.GameInstances.commandsManager.CompleteManyStages(completeManyStages, null, delegate
                {
                    MessagePopup.Show("CHEAT_SUCCESS", "CHEAT_SUCCESS", delegate
                    {
                        MonoBehaviourSingleton<GameLogic>.Instance.RestartApp();
                    });
                }, null);
            }
        }

        private void OnEditor()
        {
            string blueprintId = cheatUI.GetInputTextValue("BlueprintId");
            // An empty id stops the handler before anything is stored or opened.
            if (string.IsNullOrEmpty(blueprintId))
            {
                return;
            }
            // The typed id is handed back to cheatTool under the "BlueprintId" key before it is
            // used.
            cheatTool.SetText("BlueprintId", blueprintId);
            MainScreen mainScreen = MonoBehaviourSingleton<UIManager>.Instance.GetVisibleScreen() as MainScreen;
            if (mainScreen != null)
            {
                // Nothing is opened unless the visible screen is a MainScreen. The id is
                // lowercased before it is passed on, so "Ab12" becomes "ab12".
                mainScreen.OnCustomChallengeButtonClick(blueprintId.ToLower());
            }
        }

        private void OnPreview()
        {
            string blueprintId = cheatUI.GetInputTextValue("BlueprintId");
            if (!string.IsNullOrEmpty(blueprintId))
            {
                cheatTool.SetText("BlueprintId", blueprintId);
                // Same input handling as OnEditor, but it previews the model through the main game
                // state instead of needing the main screen.
                MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateMain().PreviewModel(blueprintId.ToLower(), 1, "StageModelPreviewPopup", null);
            }
        }

        private void OnStageAuto()
        {
            cheatTool.AutoComplete = !cheatTool.AutoComplete;
            SetAutoCompleteText();
        }

        private void SetAutoCompleteText()
        {
            if (cheatTool.AutoComplete)
            {
                cheatTool.SetText("AutoComplete", "AutoComplete On");
            }
            else
            {
                cheatTool.SetText("AutoComplete", "AutoComplete Off");
            }
        }

        private void SetAutoTutorialText()
        {
            if (cheatTool.AutoTutorial == true)
            {
                cheatTool.SetText("Tutorial", "AutoTutorial On");
            }
            else
            {
                cheatTool.SetText("Tutorial", "AutoTutorial Off");
            }
        }

        private void OnAutoTutorial()
        {
            cheatTool.AutoTutorial = !cheatTool.AutoTutorial;
            SetAutoTutorialText();
        }

        private void OnTimeScale()
        {
            // Cycles the speed 0.5 → 1 → 2 → … → 8 → 0.5. Any value below 1 resets to 1, and
            // values from 1 up to just under 8 go up by one. A value of 7.5 would become 8.5 and
            // then wrap to 0.5.
            if (Time.timeScale < DEFAULT_TIME_SCALE)
            {
                Time.timeScale = DEFAULT_TIME_SCALE;
            }
            else if (Time.timeScale < MAX_TIME_SCALE)
            {
                Time.timeScale += 1f;
            }
            else
            {
                Time.timeScale = MIN_TIME_SCALE;
            }
            SetTimeScaleText();
        }

        private void SetTimeScaleText()
        {
            cheatTool.SetText("TimeScale", $"TimeScale  {Time.timeScale}");
        }

        private void OnGameMode()
        {
            // Cycle order is Normal (or NONE) → Lump → Storm → Tornado → Leak → Normal. Any other
            // enum value falls through and stays unchanged.
            switch (cheatTool.GameMode)
            {
                case GameModes.Lump:
                    cheatTool.GameMode = GameModes.Storm;
                    break;
                case GameModes.Storm:
                    cheatTool.GameMode = GameModes.Tornado;
                    break;
                case GameModes.Tornado:
                    cheatTool.GameMode = GameModes.Leak;
                    break;
                case GameModes.Leak:
                    cheatTool.GameMode = GameModes.Normal;
                    break;
                case GameModes.NONE:
                case GameModes.Normal:
                    cheatTool.GameMode = GameModes.Lump;
                    break;
            }
            SetGameModeText();
        }

        private void OnDebugColor()
        {
            cheatTool.DebugColor = !cheatTool.DebugColor;
            SetDebugColorText();
        }

        private void SetDebugColorText()
        {
            if (cheatTool.DebugColor)
            {
                cheatTool.SetText("Debugcolor", "Debugcolor On");
            }
            else
            {
                cheatTool.SetText("Debugcolor", "Debugcolor Off");
            }
        }

        private void SetGameModeText()
        {
            cheatTool.SetText("GameMode", $"{cheatTool.GameMode.ToString()}");
        }

        private void OnPlayRandoms()
        {
            cheatTool.PlayRandoms = !cheatTool.PlayRandoms;
            SetPlayRandomsText();
            // Triggers are checked again right after the flag flips, so they see the new value
            // without waiting for another event.
            AbstractFacade<TriggersFacade>.Instance.CheckTriggers();
        }

        private void SetPlayRandomsText()
        {
            if (cheatTool.PlayRandoms)
            {
                cheatTool.SetText("PlayRandoms", "PlayRandoms On");
            }
            else
            {
                cheatTool.SetText("PlayRandoms", "PlayRandoms Off");
            }
        }

        private void OnPlayStages()
        {
            cheatTool.PlayStages = !cheatTool.PlayStages;
            SetPlayStagesText();
            AbstractFacade<TriggersFacade>.Instance.CheckTriggers();
        }

        private void SetPlayStagesText()
        {
            if (cheatTool.PlayStages)
            {
                cheatTool.SetText("PlayStages", "PlayStages On");
            }
            else
            {
                cheatTool.SetText("PlayStages", "PlayStages Off");
            }
        }

        private void OnUseProxy()
        {
            // Acts as a toggle on the stored name. With no proxy set, the typed name is stored,
            // and an empty field leaves it off. With a proxy set, it is cleared to null whatever
            // the field holds.
            if (string.IsNullOrEmpty(GameSettings.ProxyName))
            {
                GameSettings.ProxyName = cheatUI.GetInputTextValue("Proxy");
            }
            else
            {
                GameSettings.ProxyName = null;
            }
            SetUseProxyText();
        }

        private void SetUseProxyText()
        {
            // "On" means only that a non-empty proxy name is stored.
            if (string.IsNullOrEmpty(GameSettings.ProxyName))
            {
                cheatTool.SetText("UseProxy", "UseProxy Off");
            }
            else
            {
                cheatTool.SetText("UseProxy", "UseProxy On");
            }
        }
    }
}
