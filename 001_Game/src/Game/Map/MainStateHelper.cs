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

        protected override string Group => "Main";

        protected override void AddCheatButtons()
        {
            AddButton("CloseUI", OnCloseUI, "Main");
            AddButton("Clear all data", OnClearAllData, "Main");
            AddButton("Clear Cache", OnClearCache, "Main");
            cheatUI.AddInputText("BlueprintId", null, "Main", cheatTool.CustomBlueprintId);
            AddButton("Editor", OnEditor, "Main");
            AddButton("Preview", OnPreview, "Main");
            AddButton("AutoComplete", OnStageAuto, "Main");
            SetAutoCompleteText();
            AddButton("Tutorial", OnAutoTutorial, "Main");
            AddButton("PlayRandoms", OnPlayRandoms, "Main");
            AddButton("PlayStages", OnPlayStages, "Main");
            AddButton("TimeScale", OnTimeScale, "Main");
            AddButton("GameMode", OnGameMode, "Main");
            AddButton("Debugcolor", OnDebugColor, "Main");
            SetDebugColorText();
            SetAutoTutorialText();
            SetPlayRandomsText();
            SetPlayStagesText();
            SetTimeScaleText();
            SetGameModeText();
            cheatUI.AddInputText("Proxy", null, "Main", GameSettings.ProxyName);
            AddButton("UseProxy", OnUseProxy, "Main");
            SetUseProxyText();
            cheatUI.AddInputText("CompleteManyStages", null, "Main", string.Empty);
            AddButton("CompleteStages", OnCompleteStages, "Main");
        }

        private void OnCloseUI()
        {
            cheatUI.Enabled = false;
        }

        private void OnClearAllData()
        {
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
            if (int.TryParse(cheatUI.GetInputTextValue("CompleteManyStages"), out int completeManyStages))
            {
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
            string inputTextValue = cheatUI.GetInputTextValue("BlueprintId");
            if (string.IsNullOrEmpty(inputTextValue))
            {
                return;
            }
            cheatTool.SetText("BlueprintId", inputTextValue);
            MainScreen mainScreen = MonoBehaviourSingleton<UIManager>.Instance.GetVisibleScreen() as MainScreen;
            if (mainScreen != null)
            {
                mainScreen.OnCustomChallengeButtonClick(inputTextValue.ToLower());
            }
        }

        private void OnPreview()
        {
            string inputTextValue = cheatUI.GetInputTextValue("BlueprintId");
            if (!string.IsNullOrEmpty(inputTextValue))
            {
                cheatTool.SetText("BlueprintId", inputTextValue);
                MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateMain().PreviewModel(inputTextValue.ToLower(), 1, "StageModelPreviewPopup", null);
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
            if (Time.timeScale < 1f)
            {
                Time.timeScale = 1f;
            }
            else if (Time.timeScale < 8f)
            {
                Time.timeScale += 1f;
            }
            else
            {
                Time.timeScale = 0.5f;
            }
            SetTimeScaleText();
        }

        private void SetTimeScaleText()
        {
            cheatTool.SetText("TimeScale", $"TimeScale  {Time.timeScale}");
        }

        private void OnGameMode()
        {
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
            if (string.IsNullOrEmpty(GameSettings.ProxyName))
            {
                string inputTextValue = cheatUI.GetInputTextValue("Proxy");
                GameSettings.ProxyName = inputTextValue;
            }
            else
            {
                GameSettings.ProxyName = null;
            }
            SetUseProxyText();
        }

        private void SetUseProxyText()
        {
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
