/*
 * Turns presses on ClickeableGameObjects into taps and holds: a press released before HoldTime is
 * a tap, one kept that long is a hold. Objects tagged "default" are ignored while the default tag
 * is disabled (the game's SetInputEnabled). OnMouseDown and OnTap tell listeners, such as the
 * tutorial's wait for input, what the player pressed.
 */
using System;
using Game.Utils;
using Garvotor.Utils;
using UnityEngine;

namespace Game.Inputs
{
    public class InputManager : MonoBehaviourSingleton<InputManager>
    {
        private const string DefaultTag = "default";
        private const float HoldTime = 0.5f;

        public event EventHandler OnMouseDown;
        public event EventHandler OnTap;

        private bool defaultTagEnabled = true;
        private ClickeableGameObject pressed;
        private float pressTime;
        private bool held;

        public void SetDefaultTagEnabled(bool enable)
        {
            defaultTagEnabled = enable;
        }

        public void MouseDown(ClickeableGameObject target)
        {
            if (!Accepts(target))
            {
                return;
            }

            pressed = target;
            pressTime = Time.time;
            held = false;
            if (OnMouseDown != null)
            {
                OnMouseDown(target, EventArgs.Empty);
            }
        }

        public void MouseUp(ClickeableGameObject target)
        {
            bool tap = pressed == target && !held && Accepts(target);
            ReleaseAllTouches();
            if (!tap)
            {
                return;
            }

            target.OnTap();
            if (OnTap != null)
            {
                OnTap(target, EventArgs.Empty);
            }
        }

        public void ReleaseAllTouches()
        {
            pressed = null;
            held = false;
        }

        private void Update()
        {
            if (pressed != null && !held && Time.time - pressTime >= HoldTime && Accepts(pressed))
            {
                held = true;
                pressed.OnHold();
            }
        }

        private bool Accepts(ClickeableGameObject target)
        {
            return target != null && (defaultTagEnabled || !target.HasTag(DefaultTag));
        }
    }
}
