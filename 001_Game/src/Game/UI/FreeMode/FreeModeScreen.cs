/*
 * Free-build screen that connects its five buttons to callbacks received through
 * FreeModeScreenParameters in OnInit and to the FreeModeFacade. The _isBuildingModel flag switches
 * between building and a post-save rotation step. The first save validates the model and turns
 * camera input off. If an existing model is being edited, it saves at once. Otherwise it plays
 * SetRotationStateTweens forward and shows a mascot hint. A second save then tries to save, while
 * back or a cancelled save reverses the tweens and returns to building. Camera input is turned
 * back on by back, cancel and close.
 */
using System;
using System.Collections.Generic;
using Garvotor.Tweening;
using Garvotor.UI;
using Game.Facades;
using Game.Logic.Gameplay.Constructor;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI.FreeMode
{
    /// <summary>
    /// Bundles the four screen callbacks. They are set only in the constructor and are read-only
    /// afterwards.
    /// </summary>
    public class FreeModeScreenParameters : UIBaseParameters
    {
        public FreeModeScreenParameters(Action onBack, Action onSetCorrectPreview, Action onBomb, Action onRotateYAxis)
        {
            OnBack = onBack;
            OnSetCorrectPreview = onSetCorrectPreview;
            OnBomb = onBomb;
            OnRotateYAxis = onRotateYAxis;
        }

        public Action OnBack { get; private set; }
        public Action OnSetCorrectPreview { get; private set; }
        public Action OnBomb { get; private set; }

        public Action OnRotateYAxis { get; private set; }
    }

    public class FreeModeScreen : UIScreen
    {
        public const string SCREEN_NAME = "FreeModeScreen";

        public Game.Logic.FreeMode.Menu.FreeColorMenu ColorsMenu;
        public EditionOptions BrushesMenu;
        public Button BackButton;
        public Button SaveButton;
        public Button PreviewButton;
        public Button BombButton;
        public Button RotateYAxisButton;
        private Action _onBack;
        private Action _onSetCorrectPreview;
        private Action _onBomb;
        private Action _onRotateYAxis;
        public GameplayCharacter Character;

        public List<Tweener> SetRotationStateTweens;

        /// <summary>
        /// True while voxels are being edited. It becomes false only after a successful validation
        /// on the first save, and back or SaveCanceled set it true again.
        /// </summary>
        private bool _isBuildingModel = true;

        /// <summary>
        /// The listeners read the callback fields at click time, so they use whatever OnInit stored
        /// later.
        /// </summary>
        protected override void OnAwake()
        {
            BackButton.onClick.AddListener(OnBackToMenuClick);
            SaveButton.onClick.AddListener(OnSaveModelClick);
            PreviewButton.onClick.AddListener(OnPreviewClick);
            BombButton.onClick.AddListener(OnBombClick);
            RotateYAxisButton.onClick.AddListener(OnRotateYAxisClick);
        }

        protected override void OnInit(UIBaseParameters parameters)
        {
            base.OnInit(parameters);
            // This is a direct cast, so passing any other parameter type throws
            // InvalidCastException.
            FreeModeScreenParameters controllerParams = (FreeModeScreenParameters) parameters;
            _onBack = controllerParams.OnBack;
            _onSetCorrectPreview = controllerParams.OnSetCorrectPreview;
            _onBomb = controllerParams.OnBomb;
            _onRotateYAxis = controllerParams.OnRotateYAxis;
        }

        private void OnBackToMenuClick()
        {
            // In building mode, back asks to confirm leaving. In rotation mode it only reverses
            // the rotation tweens. In both cases camera input is restored, the mode resets to
            // building and the mascot hides.
            if (_isBuildingModel)
                ShowExitGamePopup();
            else
                SetRotationStateTweens.ForEach(tween => { tween.PlayReverse(); });

            AbstractFacade<FreeModeFacade>.Instance.Camera().SetInputEnable(true);

            _isBuildingModel = true;
            Character.Hide();
        }

        private void ShowExitGamePopup()
        {
            // _onBack runs only on OK. The back and save Button components are then disabled, so
            // their clicks no longer fire.
            CancelGameConfirmationPopup.Show((popup, result) =>
            {
                if (result == UIPopupResult.OK)
                {
                    _onBack();
                    BackButton.enabled = false;
                    SaveButton.enabled = false;
                }
            });
        }

        private void OnSaveModelClick()
        {
            if (_isBuildingModel)
            {
                // If validation fails, nothing changes and the screen stays in building mode.
                if (AbstractFacade<FreeModeFacade>.Instance.GameState().ValidateAndCreateBlueprintIfSuccess())
                {
                    AbstractFacade<FreeModeFacade>.Instance.Camera().SetInputEnable(false);

                    _isBuildingModel = false;

                    // When editing an existing model, the rotation step is skipped and the save is
                    // tried immediately. SaveCanceled is passed in as the rollback.
                    if (AbstractFacade<FreeModeFacade>.Instance.GameState().IsEditingModel)
                    {
                        AbstractFacade<FreeModeFacade>.Instance.GameState().OnTrySaveModel(SaveCanceled);
                    }
                    else
                    {
                        SetFixModelRotatioView();
                    }
                }
            }
            else
            {
                // This is the second press, made during the rotation step. It validates again,
                // hides the mascot and tries to save, with SaveCanceled as the cancel path.
                AbstractFacade<FreeModeFacade>.Instance.GameState().ValidateAndCreateBlueprintIfSuccess();
                Character.Hide();
                AbstractFacade<FreeModeFacade>.Instance.GameState().OnTrySaveModel(SaveCanceled);
            }
        }

        private void SetFixModelRotatioView()
        {
            // GameplayCharacter hides this hint by itself after five seconds.
            Character.ShowCharacterAndDialogue("TID_popup_freemode_end_rotate");
            _onSetCorrectPreview();

            SetRotationStateTweens.ForEach(tween => { tween.PlayForward(); });
        }

        /// <summary>
        /// Reverts everything the first save did: back to building mode, camera input on, rotation
        /// tweens reversed.
        /// </summary>
        private void SaveCanceled()
        {
            _isBuildingModel = true;

            AbstractFacade<FreeModeFacade>.Instance.Camera().SetInputEnable(true);

            SetRotationStateTweens.ForEach(tween => { tween.PlayReverse(); });
        }

        private void OnBombClick()
        {
            // When the constructor disallows the bomb, the tap does nothing.
            if (AbstractFacade<FreeModeFacade>.Instance.Constructor().IsBombAllowed)
                ShowBombConfirmationPopup();
        }

        private void ShowBombConfirmationPopup()
        {
            // OK runs _onBomb; any other result goes to RestartScreenBomb.
            ConfirmationPopup.Show("BOMB", "BOMB", (popup, res) =>
            {
                if (res == UIPopupResult.OK)
                    _onBomb();
                else
                    RestartScreenBomb();
            });
        }

        private void RestartScreenBomb()
        {
        }

        private void OnPreviewClick()
        {
            // Counts the click in the game state before applying the preview callback.
            AbstractFacade<FreeModeFacade>.Instance.GameState().IncrementFrontViewClicks();
            _onSetCorrectPreview();
        }

        private void OnRotateYAxisClick()
        {
            // Rotation is ignored while the constructor reports it is exploding.
            if (!AbstractFacade<FreeModeFacade>.Instance.Constructor().IsExploding)
                _onRotateYAxis();
        }

        public override void OnAndroidBackKey()
        {
            // The Android back key only acts in building mode while the back button is active and
            // enabled. Once exit is confirmed and the button is disabled, the key does nothing.
            if (_isBuildingModel && BackButton.isActiveAndEnabled)
                OnBackToMenuClick();
        }

        /// <summary>
        /// Turns camera input back on even when the screen closes during the rotation step.
        /// </summary>
        protected override void OnClose()
        {
            AbstractFacade<FreeModeFacade>.Instance.Camera().SetInputEnable(true);
        }
    }
}
