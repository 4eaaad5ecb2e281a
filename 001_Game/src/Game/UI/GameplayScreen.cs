/*
 * In-game HUD made of the bomb, camera-reset and back buttons, the timer, the character panel, the
 * mode title and pluggable modules. OnInit takes the gameplay callbacks and a rules manager from
 * GamePlayScreenParameters. A button may appear only when its disabling rule is absent, and then
 * only once ShowHudButtons runs. Back and bomb both pause the game through the callback and the
 * timer, then open a confirmation popup: accepting runs the back or bomb callback, and declining
 * resumes. Modules are prefabs instantiated under the screen's UIPanel and kept by name.
 */
using System;
using System.Collections.Generic;
using Garvotor.Tweening;
using Garvotor.UI;
using Garvotor.Utils.Assets;
using Game.Facades;
using Game.GameData;
using Game.Logic.Gameplay;
using Game.Logic.Gameplay.Constructor;
using Game.Logic.Gameplay.GameModes;
using Game.Logic.Gameplay.GameRules;
using Game.Logic.Gameplay.Menu;
using Game.Metrics;
using Game.Sound;
using UnityEngine;
using UnityEngine.UI;
using Garvotor.Localization;
using Garvotor.Utils;
using Object = System.Object;

namespace Game.UI
{
    public class GameplayScreen : UIScreen
    {
        public const string SCREEN_NAME = "GameplayScreen";

        public Button bombButton;
        public Button camResetButton;
        public Button backButton;
        
        public GameplayTimer GameTimer;
        public GameplayCharacter Character;

        public VoxelColorsMenu VoxelColorsMenu;

        public GameObject GameModeTitleGO;
        /// <summary>
        /// Set in OnInit when the matching rule is missing. ShowHudButtons reads these flags, and
        /// HideHudButtons leaves them untouched.
        /// </summary>
        private bool _shouldShowBombButton;
        private bool _shouldShowBackButton;
        private bool _shouldShowResetCameraButton;

        private Action _onBack { get; set; }
        private Action _onBomb { get; set; }
        private Action _onCamReset { get; set; }
        private Action _onPauseGame { get; set; }
        private Action _onResumeGame { get; set; }

        public Dictionary<string, IScreenModule> ScreenModules;
        
        Transform ModulesContainer;

        protected override void OnAwake()
        {
            bombButton.onClick.AddListener(OnBombClick);
            camResetButton.onClick.AddListener(OnCamResetClick);
            backButton.onClick.AddListener(OnBackToMenu);

            // Buttons start hidden and the info panel is hidden without animation, so nothing
            // appears before ShowHudButtons and ShowGameInfoUI run.
            HideHudButtons();
            HideGameInfoUi(false);

            GameModeTitleGO.SetActive(false);
        }

        protected override void OnInit(UIBaseParameters parameters)
        {
            base.OnInit(parameters);
            // Direct cast: parameters of any other type throw InvalidCastException here.
            GamePlayScreenParameters gamePlayScreenParameters = (GamePlayScreenParameters) parameters;

            _onBomb = gamePlayScreenParameters.OnBomb;
            _onCamReset = gamePlayScreenParameters.OnCamReset;
            _onBack = gamePlayScreenParameters.OnBack;
            _onPauseGame = gamePlayScreenParameters.OnPauseGame;
            _onResumeGame = gamePlayScreenParameters.OnResumeGame;
            ScreenModules = new Dictionary<string, IScreenModule>();

            // A null result means the rule is not active, so the button is allowed. These flags
            // are only ever set to true.
            if (gamePlayScreenParameters.RulesManager.GetRuleByType<DisableBombRule>() == null)
                _shouldShowBombButton = true;
            if (gamePlayScreenParameters.RulesManager.GetRuleByType<DisableCancelRule>() == null)
                _shouldShowBackButton = true;
            if (gamePlayScreenParameters.RulesManager.GetRuleByType<DisableResetCameraRule>() == null)
                _shouldShowResetCameraButton = true;

            GameTimer.Initialize(gamePlayScreenParameters.ModelType, gamePlayScreenParameters.GameplayData);
            Character.Initialize(gamePlayScreenParameters.ModelType, gamePlayScreenParameters.GameplayData);
        }

        public void ShowGameMode(GameModeControllerBase gameMode, Action onTitleEnds)
        {
            // The title's template labels get the mode name under the "mode" key before the title
            // is shown.
            Dictionary<string, object> replace = new Dictionary<string, object> {{"mode", gameMode.GameModeName}};
            LocalizationHelper.RefreshTemplateLabels(GameModeTitleGO, replace);
            GameModeTitleGO.SetActive(true);
            // Scales the title up over one second. A second tween starts after one second and
            // scales it to zero; when that tween finishes, the title is hidden and onTitleEnds
            // runs.
            TweenScale.Begin(GameModeTitleGO, 1f, Vector3.one).SetPlayMethod(Tweener.Method.BackAndForth);
            TweenScale.Begin(GameModeTitleGO, 1f, Vector3.zero).SetDelay(1f).SetPlayMethod(Tweener.Method.BackAndForth)
                .SetOnFinished(() =>
                {
                    GameModeTitleGO.SetActive(false);
                    onTitleEnds();
                });
        }

        public IScreenModule AddScreenModule(string screenModuleName)
        {
            // Modules go under the first UIPanel found among the children, and the container is
            // looked up again on each call.
            ModulesContainer = GetComponentInChildren<UIPanel>().transform;
            var moduleInstance = UnityEngine.Object.Instantiate(AssetsManager.LoadPrefab(("UI/Screens/Modules/" + screenModuleName)), ModulesContainer);
            // Dictionary.Add throws on a repeated name, so each module name can be added only once
            // per OnInit, which creates a fresh dictionary.
            ScreenModules.Add(screenModuleName, moduleInstance.GetComponent<IScreenModule>());
            return ScreenModules[screenModuleName];
        }

        public IScreenModule GetScreenModule(string screenModuleName)
        {
            // Throws KeyNotFoundException for any name that AddScreenModule has not added.
            return ScreenModules[screenModuleName];
        }

        public void SetTimePause(bool isPaused)
        {
            GameTimer.PauseSetData(isPaused);
        }

        public void UpdateTexts()
        {
            GameTimer.UpdateTimer();
        }

        public void HideHudButtons()
        {
            backButton.gameObject.SetActive(false);
            bombButton.gameObject.SetActive(false);
            camResetButton.gameObject.SetActive(false);
        }

        public void ShowHudButtons()
        {
            if (_shouldShowBombButton)
                bombButton.gameObject.SetActive(true);
            if (_shouldShowBackButton)
                backButton.gameObject.SetActive(true);
            if (_shouldShowResetCameraButton)
                camResetButton.gameObject.SetActive(true);
        }

        public void HideCharacter()
        {
            Character.Hide();
        }
        
        public void ShowGameInfoUI(bool anim = true)
        {
            GameTimer.ShowTimer(anim);
            Character.ShowInfo();
        }
        
        public void HideGameInfoUi(bool anim = true)
        {
            GameTimer.HideTimer(anim);
            Character.HideInfo();
        }

        public void ExploitModeGameInfoUi()
        {
            VoxelColorsMenu.Hide(true);
        }

        public void EndRushModeGameInfoUi()
        {
            VoxelColorsMenu.Show(true);
        }
        
        public void UpdateBtnBombState(bool hasAdded)
        {
            bombButton.interactable = hasAdded;
        }

        public void OnCorrectVoxelPlaced()
        {
            Character.UpdateMessage();
        }

        public void OnIncorrectVoxelPlaced()
        {
            Character.OnIncorrectVoxelPlaced();
        }

        /// <summary>
        /// Pauses only the timer display and resets the character; the game pause callback is not
        /// called.
        /// </summary>
        public void Reset()
        {
            SetTimePause(true);
            Character.Reset();
        }

        public void OnBackToMenu()
        {
            PauseGame();
            ShowExitGamePopup();
        }
        
        void ShowExitGamePopup()
        {
            // Accepting runs the back callback and leaves the game paused. Any other result
            // resumes it.
            CancelGameConfirmationPopup.Show(delegate(UIPopup popup, UIPopupResult result)
            {
                if (result == UIPopupResult.ACCEPTED)
                {
                    _onBack();                                        
                }
                else
                    ResumeGame();
            });
        }

        public void OnGameLostExplosionMode()
        {
            GameTimer.SetAlertVisible(true);           
            HideHudButtons();
        }

        void OnCamResetClick()
        {
            _onCamReset();
        }

        void OnBombClick()
        {
            PauseGame();
            ShowBombConfirmationPopup();
        }

        void ShowBombConfirmationPopup()
        {
            // Accepting disables the bomb button and runs the bomb callback without resuming. Any
            // other result resumes the game.
            ConfirmationPopup.Show("BOMB", "BOMB", delegate(UIPopup popup, UIPopupResult res)
            {
                if (res == UIPopupResult.ACCEPTED)
                {
                    OnBombAndDisableButton();
                }
                else
                    ResumeGame();
            });
        }

        void OnBombAndDisableButton()
        {
            UpdateBtnBombState(false);
            _onBomb();
        }

        void PauseGame()
        {
            // The game callback runs first, then the timer switches to its paused look.
            _onPauseGame();
            SetTimePause(true);
        }
        
        void ResumeGame()
        {
            _onResumeGame();
            SetTimePause(false);
        }

        public override void OnAndroidBackKey()
        {
            // Follows the on-screen button, so the hardware back key does nothing while the HUD is
            // hidden or the cancel rule has removed the button.
            if (backButton.isActiveAndEnabled)
            {
                OnBackToMenu();
            }
        }
        
        public void HideModules()
        {
            // Hides every module added through AddScreenModule since the last OnInit.
            foreach (var it in ScreenModules)
            {
                it.Value.Hide();
            }
        }
    }
}
