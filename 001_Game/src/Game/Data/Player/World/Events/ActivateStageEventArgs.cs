/*
 * Event data carrying the activated Stage, which PlayerMap re-raises to its own listeners.
 */
using System;
using Game.PlayerData;

namespace Game.Data.Player.World.Events
{
    public class ActivateStageEventArgs : EventArgs
    {
        public ActivateStageEventArgs(Stage stage)
        {
            Stage = stage;
        }

        public Stage Stage { get; private set; }
    }
}
