/*
 * Loading step: the player signs in to the social network (Play Games); a device that has no account
 * yet signs up with those credentials, and one signed up as a guest links them to its account. Where
 * the sign-in fails, a device with no account signs up as a guest. The credentials the server gives
 * are kept on the device by the sign-up and link commands.
 */
using System.Collections;
using Game.Api.Accounts;
using Game.Facades;
using Game.Social;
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
            var signIn = SocialFacade.Instance.Login();
            yield return signIn;
            if (!signIn.Success)
            {
                Debug.LogFormat("Social sign-in failed: {0} - {1}", signIn.ErrorCode, signIn.ErrorMessage);
            }
            else if (PlayerFacade.Instance.GetSocialNetwork() == null)
            {
                var social = PlayerFacade.Instance.IsSignedUp()
                    ? new LinkSocialCommand(signIn.Data).Execute()
                    : new SignUpSocialCommand(signIn.Data).Execute();
                yield return social;
            }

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
