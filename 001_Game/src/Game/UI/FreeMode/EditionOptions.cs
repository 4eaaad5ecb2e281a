/*
 * Keeps the brush panel in step with the constructor and the panel's Animator. Selecting an option
 * sets the constructor's current brush type and hides the tooltips of all other options. Three
 * flags record which of the paint, add and remove buttons was pressed last. Each
 * ChangeScaleButtonAnim method reads the old flag to choose its transition trigger, then clears
 * all flags and sets its own.
 */
using System.Linq;
using Game.Facades;
using Game.Logic.Gameplay.Constructor;
using UnityEngine;

namespace Game.UI.FreeMode
{
    public class EditionOptions : MonoBehaviour
    {
        /// <summary>
        /// Slot 0 is set by ChangeScaleButtonAnimPaint, slot 1 by ChangeScaleButtonAnimAdd and slot
        /// 2 by ChangeScaleButtonAnimRemove. All three start false, and after any of those calls
        /// exactly one is true.
        /// </summary>
        public bool[] ActionButtonActive = new bool[3];

        public EditionOption[] Options;

        public void OnOptionSelected(EditionOption option)
        {
            AbstractFacade<FreeModeFacade>.Instance.Constructor().CurrentBrushType = option.BrushType;
            foreach (var eo in Options)
                if (eo != option)
                    eo.HideTooltip();
        }

        public void Start()
        {
            GetComponent<Animator>().SetTrigger("Paint_Add");
        }


        public void ResetBoolActive()
        {
            for (var i = 0; i < ActionButtonActive.Length; i++)
                ActionButtonActive[i] = false;
        }

        public void SelectFirstOrDefault()
        {
            // LINQ First throws InvalidOperationException when no entry in Options has the Attach
            // brush type.
            Options.First(opt => opt.BrushType == BrushTypes.Attach).Select();
        }

        public void ChangeScaleButtonAnimPaint()
        {
            // Trigger names read old state, then new state. For example, with add active, pressing
            // paint fires "Add_Paint". If no flag is set, no trigger fires, but slot 0 is still
            // set.
            if (ActionButtonActive[1])
                GetComponent<Animator>().SetTrigger("Add_Paint");
            else if (ActionButtonActive[2]) GetComponent<Animator>().SetTrigger("Remove_Paint");
            ResetBoolActive();
            ActionButtonActive[0] = true;
        }

        public void ChangeScaleButtonAnimAdd()
        {
            if (ActionButtonActive[0])
                GetComponent<Animator>().SetTrigger("Paint_Add");
            else if (ActionButtonActive[2]) GetComponent<Animator>().SetTrigger("Remove_Add");
            ResetBoolActive();
            ActionButtonActive[1] = true;
        }

        public void ChangeScaleButtonAnimRemove()
        {
            if (ActionButtonActive[0])
                GetComponent<Animator>().SetTrigger("Paint_Remove");
            else if (ActionButtonActive[1]) GetComponent<Animator>().SetTrigger("Add_Remove");
            ResetBoolActive();
            ActionButtonActive[2] = true;
        }
    }
}
