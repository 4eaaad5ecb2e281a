/*
 * A popup for saving a built model. It shows a rendered portrait of the blueprint, asks for a name
 * when the model is new, and passes the name and a shared flag to the caller's OnSaveModel
 * callback. When editing, the name field is hidden and the blueprint's display name is reused.
 * Share saves first and then has the portrait manager generate and share a thumbnail.
 * SaveModelTexture renders a thumbnail under a given id and closes the popup once that finishes.
 * The portrait manager is removed on closing.
 */
using System;
using System.Collections.Generic;
using Garvotor.Localization;
using Garvotor.Sound;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Blueprints;
using Game.GameData;
using Game.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class SaveModelPopup : UIPopup
    {
        public const string POPUP_NAME = "SaveModelPopup";
        public Button ShareButton;
        public Button SaveButton;
        public RawImage Portrait;
        public RenderTexture Texture;
        public GameObject ModelNameContainer;
        public InputField ModelNameInput;

        private Action<string, bool> _onSaveModel;
        private SaveModelPopupParameters _savePopupParameters;
        private ModelPortraitManager _modelPreview;

        private static readonly string INPUT_TEXT_SOUND = "Cube_OK_1";
        private readonly UsernameCharacterChecker _modelNameChecker = new UsernameCharacterChecker();

        private string _modelId;
        private bool _isEditing;

        protected override void OnPopupInit(UIPopupParameters parameters)
        {
            // This is a direct cast, so any other parameter type throws InvalidCastException.
            _savePopupParameters = (SaveModelPopupParameters)parameters;
            _onSaveModel = _savePopupParameters.OnSaveModel;
            _isEditing = _savePopupParameters.isEditing;
            SaveButton.onClick.AddListener(OnSaveButtonClick);
            ShareButton.onClick.AddListener(OnShareButtonClick);
            if (_isEditing)
            {
                _modelId = _savePopupParameters.BpDef.DisplayName;
            }
            ModelNameContainer.SetActive(!_savePopupParameters.isEditing);
            ModelNameInput.text = string.Empty;
            ModelNameInput.onValueChanged.AddListener(ModelNameInputChanged);
            _modelNameChecker.Initialize();
            CreateModelPortraitManager(_savePopupParameters.BpDef);
        }

        protected override void OnPopupAwake()
        {
            // The hook is attached in awake. Returning '\0' from onValidateInput makes the
            // InputField drop the typed character.
            ModelNameInput.onValidateInput += delegate(string input, int charIndex, char addedChar)
            {
                return ValidateInput(addedChar);
            };
        }

        private void ModelNameInputChanged(string text)
        {
            // A sound plays on every text change, and the clip is loaded from Resources each time.
            MonoBehaviourSingleton<SoundManager>.Instance.PlayUISound(Resources.Load<AudioClip>("AudioClips/Fx/" + INPUT_TEXT_SOUND), 1.0f);
        }

        public char ValidateInput(char addedChar)
        {
            return _modelNameChecker.IsCharacterAccepted(addedChar.ToString()) ? addedChar : '\0';
        }

        private void CreateModelPortraitManager(BlueprintDefinition bpDef)
        {
            _modelPreview = ModelPortraitManager.Create(bpDef, Texture, 0);
            _modelPreview.Show();
            Portrait.texture = Texture;
        }

        private void OnSaveButtonClick()
        {
            SaveIfPossible(false);
        }

        private void OnShareButtonClick()
        {
            if (SaveIfPossible(true))
            {
                _modelPreview.GenerateAndSharePersonalModelThumb();
            }
        }

        private bool SaveIfPossible(bool shared)
        {
            // Name checks apply only to new models. Editing always saves under the existing
            // display name.
            if (!_isEditing && NameIsEmptyOrShort())
            {
                return false;
            }

            _onSaveModel(_isEditing ? _modelId : ModelNameInput.text, shared);
            return true;
        }

        private bool NameIsEmptyOrShort()
        {
            // Example: "" gives the empty-name error, "ab" gives the minimum-length error, and
            // "abc" passes. An error shows a message popup and blocks the save.
            string errorMessage =
                string.IsNullOrEmpty(ModelNameInput.text) ? "PERSONAL_MODEL_NAME_EMPTY" :
                ModelNameInput.text.Length < 3 ? "PERSONAL_MODEL_NAME_MINIMUM" : string.Empty;
            if (!string.IsNullOrEmpty(errorMessage))
            {
                MessagePopup.Show("ERROR", errorMessage);
                return true;
            }
            return false;
        }

        public void SaveModelTexture(string modelId)
        {
            // The popup closes only when the thumbnail callback fires; the callback's argument is
            // ignored.
            _modelPreview.GenerateAndSaveThumb(modelId, 0f, _ =>
            {
                Close();
            });
        }

        protected override void OnClosing()
        {
            // The null check covers a close that happens before init created the preview.
            if (_modelPreview != null)
            {
                _modelPreview.Remove();
            }
            base.OnClosing();
        }
    }

    public class SaveModelPopupParameters : UIPopupParameters
    {
        public BlueprintDefinition BpDef;
        public Action<string, bool> OnSaveModel;
        public bool isEditing;
    }
}
