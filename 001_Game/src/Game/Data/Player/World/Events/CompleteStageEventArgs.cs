/*
 * Event data carrying the completed Stage, which PlayerMap forwards after counting the completion.
 */
using System;
using Game.PlayerData;

namespace Game.Data.Player.World.Events
{
    public class CompleteStageEventArgs : EventArgs
    {
        public CompleteStageEventArgs(Stage stage)
        {
            Stage = stage;
        }

        public Stage Stage { get; private set; }
    }
}
