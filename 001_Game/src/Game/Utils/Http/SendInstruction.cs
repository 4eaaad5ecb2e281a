/*
 * Yield instruction that keeps a coroutine suspended as long as the given callback returns true.
 */
using System;
using UnityEngine;

namespace Game.Utils.Http {
	public class SendInstruction : CustomYieldInstruction {

		private Func<bool> isRunning;
		
		public SendInstruction(Func<bool> isRunning) {
			this.isRunning = isRunning;
		}

		public override bool keepWaiting { get { return isRunning(); } }

	}
}
