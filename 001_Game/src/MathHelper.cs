/*
 * Scales a touch's movement to one frame's worth: with deltaTime 0.016 and touch deltaTime 0.032
 * it is halved, and NaN or infinite ratios use 1.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class MathHelper {

	public static Vector2 NormalizePosition(Touch touch){
		var oneFrameTimeInterval = Time.deltaTime / touch.deltaTime;
		if (Single.IsNaN(oneFrameTimeInterval) || Single.IsInfinity(oneFrameTimeInterval)) {
			oneFrameTimeInterval = 1.0f;
		}

		return touch.deltaPosition * oneFrameTimeInterval;
	}
}
