/*
 * A popup that applies a chosen player preset through the commands manager. It signs the player up
 * with the returned credentials, then polls the preset status until it succeeds, errors or runs
 * out of retries. A wait blocker covers the screen from the request until a failure or until the
 * popup closes. The dropdown's index maps straight into the options list.
 */
using System.Collections;
using System.Collections.Generic;
using Game.Api.Accounts;
using Game.Facades;
using Game.Social;
using Game.UI;
using Game.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using Garvotor.UI;
using Garvotor.Utils;

public class PlayerPresetsPopup : UIPopup
{
    public const string POPUP_NAME = "PlayerPresetsPopup";
    public Button PresetsButton;
    public TMP_Dropdown PresetId;

    /// <summary>
    /// 18 checks spaced 10 seconds apart give about 180 seconds of polling before the timeout.
    /// </summary>
    private static int MAX_RETRIES
    {
        get { return 18; }
    }

    protected override void OnPopupInit(UIPopupParameters parameters)
    {
        base.OnPopupInit(parameters);
        PresetsButton.onClick.AddListener(OnPlayerPresets);
        // Options are appended on each init, so the dropdown index lines up with the list only if
        // the dropdown started empty.
        PresetId.AddOptions(options);
    }

    private string _presetId;

    private List<string> options = new List<string>
    {
        "tutorial_completed",
        "island_one_completed",
        "island_two_completed",
        "island_three_completed",
        "island_four_completed"
    };

    private void OnPlayerPresets()
    {
        MonoBehaviourSingleton<UIManager>.Instance.ShowWaitBlocker();
        _presetId = this.options[PresetId.value];
        GameInstances.commandsManager.ApplyPlayerPresets(_presetId, OnSuccess, OnFail);
    }

    private void OnFail(string error, string message)
    {
        MonoBehaviourSingleton<UIManager>.Instance.HideWaitBlocker();
        MessagePopup.ShowFixedText("ERROR", string.Format("{0}: {1}", error, message));
    }

    private void OnSuccess(Credentials credentials)
    {
        // If either credential is empty, nothing further happens and the wait blocker stays up.
        if (!string.IsNullOrEmpty(credentials.AccessToken) &&
            !string.IsNullOrEmpty(credentials.UserId))
        {
            AbstractFacade<PlayerFacade>.Instance.SignUp(credentials.UserId, credentials.AccessToken,
     SocialNetwork.GetById("PLAY_GAMES"));

            CheckStatus(_presetId, MAX_RETRIES);
        }
    }

    protected override void OnPopupClosed()
    {
        MonoBehaviourSingleton<UIManager>.Instance.HideWaitBlocker();
    }

    private void CheckStatus(string presetsId, int retries)
    {
        // When retries reach zero, the timeout message is shown and the popup closes with the
        // PREMIUM result.
        if (retries <= 0)
        {
            this.OnFail("Timeout", "Please close Valdelin, and reopen in few minutes.");
            ClosePopup(UIPopupResult.PREMIUM);
            return;
        }

        GameInstances.commandsManager.GetPlayerPresetsStatus(presetsId,
              delegate (string status)
              {   
                  // An empty status ends polling without closing. Any status other than SUCCESS or
                  // ERROR schedules another check 10 seconds later with one fewer retry.
                  if(!string.IsNullOrEmpty(status))
                  {
                      if (status.Equals("SUCCESS"))
                      {
                          ClosePopup(UIPopupResult.OK);
                      }
                      else if (status.Equals("ERROR"))
                      {
                          this.OnFail("Fail on get status", "Unexpected errror");
                      }
                      else
                      {
                          StartCoroutine(WaitForSeconds(presetsId, retries - 1));
                      }
                  }
              },
              OnFail);
    }

    private IEnumerator WaitForSeconds(string presetsId, int retries)
    {
        yield return new WaitForSeconds(10.0f);
        CheckStatus(presetsId, retries);
    }

}
