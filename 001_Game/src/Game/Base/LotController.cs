/*
 * Controls one lot of the base: it lazily instantiates the lot's view prefab and hands its patches
 * to a PatchesViewController. Initialize stores the lot data, callbacks and materials, and
 * LoadLotView then builds the view. An unlocked lot that is not yet active is first activated
 * through server commands. Its free patches are then activated one at a time, each from the
 * previous command's callback, before the lot is shown. A locked or just-unlocked lot gets an
 * animated sign labelled with the required level.
 */
using Garvotor.Localization;
using Garvotor.Utils.Assets;
using Game.Api;
using Game.Data.Player.Base;
using Game.Facades;
using Game.Settings;
using Game.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.Base
{
    public class LotController : MonoBehaviour
    {
        /// <summary>
        /// Reads through the view controller, so it is only usable after LoadLotView has
        /// instantiated the view.
        /// </summary>
        public List<PatchController> PatchesControllers { get { return _patchesViewController.PatchesControllers; } }
        public Transform LockedSignHolder;
        private PatchesViewController _patchesViewController;

        public bool IsActive { get { return _lot.IsActive; } }
        public string Id { get { return _lot.Id; } }

        private bool _isViewLoaded;

        private Transform _lotViewContainer;
        public float LotHeight;

        private Lot _lot;

        private Action<BaseSpotController> _onSpotTap;
        private Action<BaseSpotController> _onTryCollectSpot;
        private Material _baseLockedMaterial;
        private Material _baseNormalMaterial;
        private bool _wasJustUnlocked;

        public void Initialize(Lot lot, Action<BaseSpotController> onSpotTap, Action<BaseSpotController> onTryCollectSpot, Material baseLockedMaterial, Material baseNormalMaterial)
        {
            _onSpotTap = onSpotTap;
            _onTryCollectSpot = onTryCollectSpot;
            _lot = lot;
            _isViewLoaded = false;
            _baseLockedMaterial = baseLockedMaterial;
            _baseNormalMaterial = baseNormalMaterial;
        }

        /// <summary>
        /// The prefab is instantiated only once; later calls just reactivate the existing
        /// container.
        /// </summary>
        public void LoadLotView()
        {
            if (_isViewLoaded)
            {
                _lotViewContainer.gameObject.SetActive(true);
                return;
            }

            GameObject prefab = AssetsManager.LoadPrefab(PrefabsPathTranslator.GetLotViewPath(_lot.Id));
            InitView(prefab);
            _isViewLoaded = true;
        }

        private void InitView(GameObject prefab)
        {
            var viewGo = Instantiate(prefab, transform);
            _lotViewContainer = viewGo.transform;
            _patchesViewController = viewGo.GetComponent<PatchesViewController>();

            // An unlocked lot that is not active yet is activated on the server before being
            // shown, unless the debug lock override is on; all other cases show the lot directly.
            if (!IsActive && !_lot.IsLocked && !GameSettings.DebugIgnoreLocks)
                ActivateLot();
            else
                ShowLot();
        }

        public PatchController GetPatchController(string patchId)
        {
            // First throws InvalidOperationException when no patch has the id.
            return PatchesControllers.First(patch => patch.Id == patchId);
        }

        private void ShowLot()
        {
            if (_lot.IsLocked)
            {
                ShowLockSign("Locked");
            }
            else if (_wasJustUnlocked)
            {
                ShowLockSign("UnLocked");
            }
            // IsActive is read here, after any activation has completed, and decides whether
            // patches may become active.
            _patchesViewController.InitPatches(_lot.Patches, _onSpotTap, _onTryCollectSpot, IsActive, _baseLockedMaterial, _baseNormalMaterial);
        }

        private void ShowLockSign(string animName)
        {
            var lockedSign = Instantiate(Garvotor.Utils.Assets.AssetsManager.LoadPrefab("Prefabs/Base/LockedLotSign"), LockedSignHolder);
            var anim = lockedSign.GetComponent<Animator>();
            anim.Play(animName);

            var requiredLevel = AbstractFacade<BaseFacade>.Instance.GetLotRequieredLevel(_lot.Id);
            // Fills the "level" placeholder in labels anywhere under the sign holder with the
            // lot's required level.
            LocalizationHelper.RefreshDynamicLabels(LockedSignHolder.gameObject, new Dictionary<string, object>()
                { { "level", requiredLevel } });
        }

        private void ActivateLot()
        {
            GameInstances.commandsManager.ActivateLot(_lot.Id, OnLotActivation, null, null);
        }

        private void OnLotActivation(Validation validation)
        {
            if (validation.Success)
            {
                // Makes ShowLot play the unlocked sign animation instead of showing nothing.
                _wasJustUnlocked = true;
                // Only patches that are unlocked and have no cost are activated automatically;
                // paid patches wait for the player to buy them.
                var patchesIds = _lot.Patches.Where(patch => !patch.IsLocked && patch.Cost == null).Select(patch => patch.Id).ToList();
                ActivatePatches(patchesIds);
            }
            else
            {
                // On a rejected activation the lot is still shown, without the unlocked animation.
                ShowLot();
            }
        }

        private void ActivatePatches(IList<string> patchesIds)
        {
            ActivatePatch(patchesIds, 0);
        }

        private void ActivatePatch(IList<string> patchesIds, int i)
        {
            if (i < patchesIds.Count)
            {
                // The next patch is requested from the callback whatever the validation result, so
                // the commands run strictly in order and the chain always reaches ShowLot.
                GameInstances.commandsManager.ActivatePatch(patchesIds[i], (validation) => ActivatePatch(patchesIds, i + 1), null, null);
            }
            else
            {
                ShowLot();
            }
        }

        public void ShowSpostSelectionState(bool selected)
        {
            foreach (PatchController patch in PatchesControllers)
            {
                patch.ShowSpostSelectionState(selected);
            }
        }

        public bool IsLocked()
        {
            return _lot.IsLocked;
        }

        public Vector3 GetCenter()
        {
            return LockedSignHolder.position;
        }

        public float GetHighestPositionY()
        {
            // Max throws InvalidOperationException if the view holds no patches.
            return PatchesControllers.Max(patch => patch.GetCenter().y);
        }
    }
}
