/*
 * Implements IClock with Unity's fixed time and TimeHelper, so Now returns TimeHelper's server
 * time, not the local clock.
 */
using System;
using Game.Utils;

namespace Game.Utils.Infrastructure {
	public class SystemClock : IClock {

		public float FixedTime() {
			return UnityEngine.Time.fixedTime;
		}

		public DateTime Now() {
			return TimeHelper.ServerTime;
		}

		public DateTime GetDateTime(long milliseconds)
		{
			return TimeHelper.GetDateTime(milliseconds);
		}
	}
}
