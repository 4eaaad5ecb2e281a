/*
 * Waits until the InputManager raises a mouse-down event. Update subscribes to its tap and
 * mouse-down events, and the listeners are removed when a mouse-down ends the wait or when the
 * subtask is cancelled.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using Game.Inputs;

namespace Game.Tasks
{
    public class WaitInputSubTask : AbstractSubTask
    {
        bool exit;
        private bool waitMouseDown;

        public WaitInputSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return false;
        }

        public override IEnumerator Update()
        {
            // Both flags are reset at the start of each run, so a rerun waits for a fresh
            // mouse-down.
            exit = false;
            waitMouseDown = true;
            MonoBehaviourSingleton<InputManager>.Instance.OnTap += OnTap;
            MonoBehaviourSingleton<InputManager>.Instance.OnMouseDown += OnMouseDown;

            while (!exit)
            {
                yield return null;
            }
        }

        private void Exit()
        {
            // Listeners are removed before the flag is set, so no further input reaches this
            // instance once the loop is released.
            RemoveListeners();
            exit = true;
        }

        public override void Cancel()
        {
            // Cancel only detaches the listeners; it does not set exit.
            RemoveListeners();
        }

        private void RemoveListeners()
        {
            MonoBehaviourSingleton<InputManager>.Instance.OnTap -= OnTap;
            MonoBehaviourSingleton<InputManager>.Instance.OnMouseDown -= OnMouseDown;
        }

        private void OnTap(object sender, System.EventArgs args)
        {
        }

        private void OnMouseDown(object sender, System.EventArgs args)
        {
            if (waitMouseDown)
            {
                Exit();
            }
        }
    }
}
