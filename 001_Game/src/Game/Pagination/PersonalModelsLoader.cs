/*
 * Pages the player's own models into the inventory: each call asks the server for the page after
 * the last one read (GetUserModelsCommand) and finishes true once the page is in. A call while a
 * page is loading shares that load; after the last page it finishes at once.
 */
using Game.Api.FreeMode;
using Game.PlayerData;
using Game.Utils;

namespace Game.Pagination
{
    public static class PersonalModelsLoader
    {
        private static AsyncResult<bool> _pending;

        public static AsyncResult<bool> GetModels()
        {
            if (_pending != null && !_pending.IsDone)
            {
                return _pending;
            }

            var inventory = Player.Instance.Inventory;
            if (inventory.IsLastPage())
            {
                return new AsyncResult<bool>(true);
            }

            var result = new AsyncResult<bool>();
            _pending = result;
            var pageLoad = new GetUserModelsCommand(inventory.GetUserModelsNextToken()).Execute();
            GameInstances.coroutineRunner.StartCoroutine(WaitPage(pageLoad, result));
            return result;
        }

        private static System.Collections.IEnumerator WaitPage(AsyncResult<Page<PersonalInventoryItem>> pageLoad, AsyncResult<bool> result)
        {
            yield return pageLoad;
            if (pageLoad.Success)
            {
                result.FillData(true);
            }
            else
            {
                result.SetError(pageLoad.ErrorCode, pageLoad.ErrorMessage);
            }
        }
    }
}
