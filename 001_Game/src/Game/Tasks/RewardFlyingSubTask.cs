/*
 * Moves a UI transform from a screen-space source position to a target position over several
 * frames. It follows a straight line pushed sideways by a parabolic offset. Both ends are
 * converted to world space each frame through Camera.main, progress comes from elapsed time times
 * a fixed speed, and the result is converted back to screen space.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using UnityEngine;

namespace Game.Tasks
{
	public class RewardFlyingSubTask : AbstractSubTask
	{
		private const float MaximumNormalizedTravelTime = 1.0f;

		/// <summary>
		/// These are recomputed from Camera.main on every access, so they follow the current
		/// camera. Both derived values depend on it: for example, a MaxDistance of 20 gives a
		/// Velocity of 10 and a PeakBias of 2.
		/// </summary>
		private static float MaxDistance => GetMaxDistance();
		private static float Velocity => MaxDistance / 2;
		private static float PeakBias => MaxDistance / 10;

		public RewardFlyingSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
		{
		}
		
		public override IEnumerator Update()
		{
			Transform flyingAnimTransform = GetParameterValue<Transform>("flyingAnimTransform");
			var elapsedTime = 0f;
			var t = 0f;
			Vector3 sourcePositionScreen = GetParameterValue<Vector3>("sourcePosition");
			Vector3 targetPositionScreen = GetParameterValue<Vector3>("targetPosition");
			
			// The loop ends when progress reaches 1 or the main camera is gone. The flight also
			// stops when the animated transform is destroyed.
			while (t < 1f && Camera.main != null)
			{
				Vector3 sourcePosition = Camera.main.ScreenToWorldPoint(sourcePositionScreen);
				Vector3 targetPosition = Camera.main.ScreenToWorldPoint(targetPositionScreen);
				var sourceTargetDistance = DistanceToTarget2D(sourcePosition, targetPosition);
				// For example, a distance of 5 against a MaxDistance of 20 gives 0.25, so shorter
				// flights curve less.
				var proximityFactor = sourceTargetDistance / MaxDistance;
				
				if (flyingAnimTransform == null)
				{
					break;
				}
                    
				t = CurrentProgress(elapsedTime, sourceTargetDistance);
				var linearTrajectoryPosition = LinearTrajectory(sourcePosition, targetPosition, t);
				var bias = CuadraticFunctionBias(sourcePosition, targetPosition, t, proximityFactor);
				// The curved world point is converted back to screen space because the transform
				// is positioned in screen coordinates.
				flyingAnimTransform.position = Camera.main.WorldToScreenPoint(LinearTrajectoryAdjustment(linearTrajectoryPosition, bias));
				elapsedTime += Time.deltaTime;
				yield return null;
			}

			yield return null;
		}

		/// <summary>
		/// The world distance between the viewport's bottom-left and top-right corners, which is
		/// the diagonal of the visible area at the camera's depth for viewport point zero.
		/// </summary>
		private static float GetMaxDistance()
		{
			return Vector3.Distance(Camera.main.ViewportToWorldPoint(Vector3.zero),
				Camera.main.ViewportToWorldPoint(Vector3.one));
		}

		/// <summary>
		/// Progress is distance covered divided by the source-to-target distance, capped at 1. With
		/// a Velocity of 10 and a distance of 5, progress reaches 1 after 0.5 seconds.
		/// </summary>
		private static float CurrentProgress(float elapsedTime, float sourceTargetDistance)
		{
			float distance = Velocity * elapsedTime;
			return Mathf.Min(distance / sourceTargetDistance, MaximumNormalizedTravelTime);
		}

		/// <summary>
		/// The same offset is added to both x and y, so the curve bows diagonally. The z value is
		/// dropped to 0.
		/// </summary>
		private static Vector3 LinearTrajectoryAdjustment(Vector3 position, float bias)
		{
			return new Vector3(position.x + bias, position.y + bias);
		}
		
		private static float CuadraticFunctionBias(Vector3 sourcePosition, Vector3 targetPosition, float t, float proximityFactor)
		{
			// The sign of source x minus target x picks the side of the bow. It flips when the
			// flight goes left instead of right.
			var addend = Mathf.Sign(sourcePosition.x - targetPosition.x);
			return addend * Bias(t, proximityFactor);
		}
		
		private static Vector3 LinearTrajectory(Vector3 sourcePosition, Vector3 targetPosition, float t)
		{
			// Interpolation goes through Vector2, so z is lost and the returned point has z equal
			// to 0.
			return Vector2.Lerp(sourcePosition, targetPosition, t);
		}

		private static float DistanceToTarget2D(Vector3 sourcePosition, Vector3 targetPosition)
		{
			return Vector2.Distance(sourcePosition, targetPosition);
		}
		
		/// <summary>
		/// The parabola 1 - 4(t - 0.5)^2 is 0 at t = 0 and t = 1 and peaks at 1 when t = 0.5. With
		/// a PeakBias of 2 and a factor of 0.25, the largest offset is 0.5 at the midpoint.
		/// </summary>
		private static float Bias(float t, float proximityFactor)
		{
			var normalizedTime = t - 0.5f;
			var squaredNormalizedTime = normalizedTime * normalizedTime;
			var parabolaValue = 1 - 4 * squaredNormalizedTime;
			return PeakBias * parabolaValue * proximityFactor;
		}
	}
}
