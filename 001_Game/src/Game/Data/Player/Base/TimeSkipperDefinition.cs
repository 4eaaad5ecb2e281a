/*
 * Holds the time-skipper settings read by PlayerBase. The defaults give a disabled skipper with
 * zero times. PlayerBase reads AccelerationTime as minutes.
 */
using Game.Utils.Collections;
using SimpleJSON;

namespace Game.Data.Player.Base
{
    public class TimeSkipperDefinition
    {
        public TimeSkipperDefinition(float accelerationTime = 0, float coolDownTime = 0, bool enabled = false)
        {
            AccelerationTime = accelerationTime;
            CoolDownTime = coolDownTime;
            Enabled = enabled;
        }

        public float AccelerationTime { get; private set; }

        public float CoolDownTime { get; private set; }
        
        public bool Enabled { get; private set; }
    }
}
