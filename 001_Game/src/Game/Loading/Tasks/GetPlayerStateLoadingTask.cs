/*
 * Loading step: loads the signed-up player's whole state (profile, wallet, inventory, map, base,
 * stats) from the server into the player model, then asks in the background for the next random
 * challenge and the game modes.
 */
using System.Collections;
using Game.Api.States;
using Game.Facades;
using Game.Utils;

namespace Game.Loading.Tasks
{
    public class GetPlayerStateLoadingTask : LoadingTask
    {
        public GetPlayerStateLoadingTask(float weight) : base(weight)
        {
        }

        protected override IEnumerator Execute()
        {
            yield return CallUntilSuccess<PlayerState>(
                (onSuccess, onError) => GameInstances.commandsManager.GetPlayerState(onSuccess, onError),
                state => PlayerFacade.Instance.CheckPlayerState());
        }
    }
}
