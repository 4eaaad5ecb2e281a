/*
 * Toggles two tap-blocking overlays from the main screen mode: in IDLE the dock buttons are
 * blocked and the cancel-edit button is not, and every other mode swaps the two.
 */
using static Game.UI.MainScreen;
using UnityEngine;

namespace Game.Base
{
    public class BaseTapBlockersController : MonoBehaviour
    {
        public GameObject DockBtnsBlocker;
        public GameObject CancelEdittionBtnBlocker;

        void Awake()
        {
            // The object starts in the IDLE arrangement until a mode is set from outside.
            SetTapBlockersEnable(MainScreenMode.IDLE);
        }

        public void SetTapBlockersEnable(MainScreenMode mode)
        {
            var blockActions = mode == MainScreenMode.IDLE;

            DockBtnsBlocker.SetActive(blockActions);
            CancelEdittionBtnBlocker.SetActive(!blockActions);
        }
    }
}
