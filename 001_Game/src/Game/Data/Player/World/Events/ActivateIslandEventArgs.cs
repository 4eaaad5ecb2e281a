/*
 * Event data carrying the Island that was activated, sent by Island.Activate to islandActivated
 * listeners.
 */
using System;
using Game.PlayerData;

namespace Game.Data.Player.World.Events
{
    public class ActivateIslandEventArgs : EventArgs
    {
        public ActivateIslandEventArgs(Island island)
        {
            Island = island;
        }

        public Island Island { get; private set; }
    }
}
