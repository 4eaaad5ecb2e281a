/*
 * A popup for renaming a saved user model. It filters typed characters, checks the name length and
 * sends the rename through the commands manager. On success it updates the stored blueprint's
 * display name and version locally. The parameters carry the blueprint id, the current name shown
 * in the template labels, and the version used to find the local copy.
 */
using System;
using System.Collections.Generic;
using Game.Blueprints;
using Game.Metrics;
using Game.UI;
using Game.Utils;

using UnityEngine.UI;

using Garvotor.Localization;
using UnityEngine;
using Garvotor.Sound;
using Garvotor.UI;
using Garvotor.Utils;

public class RenameModelPopupParameters : UIPopupParameters
{
    public RenameModelPopupParameters(string blueprintId, string blueprintDisplayName, int version)
    {
        BlueprintId = blueprintId;
        BlueprintDisplayName = blueprintDisplayName;
        Version = version;
    }

    public string BlueprintId { get; private set; }
    public string BlueprintDisplayName { get; private set; }
    public int Version { get; private set; }
}

public class RenameModelPopup : UIPopup
{
    public const string POPUP_NAME = "RenameModelPopup";

    public Button Rename;
    public InputField NameInput;

    private string _blueprintId;
    private int _version;

    private static readonly string INPUT_TEXT_SOUND = "Cube_OK_1";
    private UsernameCharacterChecker _modelNameChecker = new UsernameCharacterChecker();

    protected override void OnPopupInit(UIPopupParameters parameters)
    {
        base.OnPopupInit(parameters);
        // The checker is initialized before the validate hook below can call it.
        _modelNameChecker.Initialize();

        // Returning '\0' makes the InputField drop the typed character, so rejected characters
        // never appear.
        NameInput.onValidateInput += delegate(string input, int charIndex, char addedChar)
        {
            return ValidateChar(addedChar);
        };
        NameInput.onValueChanged.AddListener(ModelNameInputChanged);
        Rename.onClick.AddListener(OnRename);

        // The as-cast gives null for any other parameter type; this popup expects
        // RenameModelPopupParameters.
        var renameParameters = parameters as RenameModelPopupParameters;
        
        _blueprintId = renameParameters.BlueprintId;
        _version = renameParameters.Version;
        string previousName = renameParameters.BlueprintDisplayName;
        LocalizationHelper.RefreshTemplateLabels(gameObject, new Dictionary<string, object>
        {
            {"name",previousName}
        });
    }

    private void OnRename()
    {
        SaveIfPossible();
    }

    private void ModelNameInputChanged(string text)
    {
        MonoBehaviourSingleton<SoundManager>.Instance.PlayUISound(Resources.Load<AudioClip>("AudioClips/Fx/" + INPUT_TEXT_SOUND), 1.0f);
    }

    private char ValidateChar(char addedChar)
    {
        return _modelNameChecker.IsCharacterAccepted(addedChar.ToString()) ? addedChar : '\0';
    }

    private void SaveIfPossible()
    {
        if (!ValidateName())
        {
            return;
        }

        // Nothing changes locally until the success callback runs.
        GameInstances.commandsManager.RenameUserModel(_blueprintId, NameInput.text, OnRenameSuccess, OnRenameFail);
    }

    private void OnRenameFail(string error, string message)
    {
        // A failure closes the popup with the PREMIUM result and shows no message.
        ClosePopup(UIPopupResult.PREMIUM);
    }

    private void OnRenameSuccess(string version)
    {
        // The local definition is looked up with the old version. The server's version string is
        // then parsed and stored, so "4" becomes 4; int.Parse throws on a non-numeric string.
        var result =
            MonoBehaviourSingleton<BlueprintsManager>.Instance.GetBlueprintDefinition(_blueprintId, _version);
        var blueprintDefinition = result.Data;

        blueprintDefinition.Version = int.Parse(version);
        blueprintDefinition.DisplayName = NameInput.text;

        MonoBehaviourSingleton<BlueprintsManager>.Instance.SaveBlueprint(blueprintDefinition);

        ClosePopup(UIPopupResult.OK);
    }

    private bool ValidateName()
    {
        // Null or "" gives the empty-name error, one or two characters give the minimum-length
        // error, and three or more pass.
        string errorMessage =
            string.IsNullOrEmpty(NameInput.text) ? "PERSONAL_MODEL_NAME_EMPTY" :
            NameInput.text.Length < 3 ? "PERSONAL_MODEL_NAME_MINIMUM" : string.Empty;

        bool validationOk = string.IsNullOrEmpty(errorMessage);
        if (!validationOk)
        {
            Game.UI.MessagePopup.Show("ERROR", errorMessage);
            return false;
        }
        return true;
    }
}
