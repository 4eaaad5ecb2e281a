/*
 * Loading step: a device that has no account yet signs up as a guest; the credentials the server
 * gives are kept on the device by the sign-up command.
 */
using System.Collections;
using Game.Api.Accounts;
using Game.Facades;
using Game.Utils;
using UnityEngine;

namespace Game.Loading.Tasks
{
    public class SignUpLoadingTask : LoadingTask
    {
        public SignUpLoadingTask(float weight) : base(weight)
        {
        }

        protected override IEnumerator Execute()
        {
            if (PlayerFacade.Instance.IsSignedUp())
            {
                Debug.LogFormat("Signed up as {0}", PlayerFacade.Instance.GetUserId());
                yield break;
            }

            yield return CallUntilSuccess<Credentials>(
                (onSuccess, onError) => GameInstances.commandsManager.SignUpGuest(onSuccess, onError),
                credentials => Debug.LogFormat("Signed up as guest {0}", credentials.UserId));
        }
    }
}
