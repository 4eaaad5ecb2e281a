/*
 * Loading step: loads the first page of the player's own (free-mode) models into the inventory.
 */
using System.Collections;
using Game.Pagination;

namespace Game.Loading.Tasks
{
    public class GetUserModelsLoadingTask : LoadingTask
    {
        public GetUserModelsLoadingTask() : base(1.0f)
        {
        }

        protected override IEnumerator Execute()
        {
            while (true)
            {
                var result = PersonalModelsLoader.GetModels();
                yield return result;
                if (result.Success)
                {
                    yield break;
                }

                yield return WaitForRetry();
            }
        }
    }
}
