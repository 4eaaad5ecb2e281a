/*
 * Computes eased interpolation between a start value and a target, for both floats and
 * UnityEngine.Vector3 values. Every curve function takes a progress t (the Tween helpers produce
 * values from 0 to 1), a start b and a change c, and returns b + c·f(t) for its curve shape. The
 * Float and Vector3 nested classes hold parallel sets of functions with the same formulas, and
 * each exposes a dictionary from an EaseType member name to its function so a curve can be chosen
 * by string. The Tween overloads turn source and target into b and c = target − source, and can
 * derive t from elapsed and total time before calling the chosen function. The OutIn variants
 * compose two of the basic curves, one on each half of t.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Utils
{
	/// <summary>
	/// Holds the curve enum, the two function sets and the Tween helpers; every method in it is
	/// static.
	/// </summary>
	public class EasingUtils
	{
		/// <summary>
		/// Ten curve families, each with In, Out, InOut and OutIn forms, plus EaseNone, for 41
		/// members; their ToString() names are the keys of both EaseByType dictionaries, so
		/// renaming a member changes the string callers must look up.
		/// </summary>
		public enum EaseType
		{
			EaseNone,
			EaseInQuad,
			EaseOutQuad,
			EaseInOutQuad,
			EaseOutInQuad,
			EaseInCubic,
			EaseOutCubic,
			EaseInOutCubic,
			EaseOutInCubic,
			EaseInQuart,
			EaseOutQuart,
			EaseInOutQuart,
			EaseOutInQuart,
			EaseInQuint,
			EaseOutQuint,
			EaseInOutQuint,
			EaseOutInQuint,
			EaseInSine,
			EaseOutSine,
			EaseInOutSine,
			EaseOutInSine,
			EaseInExpo,
			EaseOutExpo,
			EaseInOutExpo,
			EaseOutInExpo,
			EaseInCirc,
			EaseOutCirc,
			EaseInOutCirc,
			EaseOutInCirc,
			/// <summary>
			/// Elastic names have entries only in Float.EaseByType; the Vector3 set defines no
			/// elastic functions.
			/// </summary>
			EaseInElastic,
			EaseOutElastic,
			EaseInOutElastic,
			EaseOutInElastic,
			EaseInBack,
			EaseOutBack,
			EaseInOutBack,
			EaseOutInBack,
			EaseInBounce,
			EaseOutBounce,
			EaseInOutBounce,
			EaseOutInBounce
		}

		/// <summary>
		/// Float curves with t as progress, b as start value and c as total change (target minus
		/// start), matching how Tween calls them.
		/// </summary>
		public class Float
		{
			public delegate float EaseFunction(float t, float b, float c);

			/// <summary>
			/// One entry for each of the 41 EaseType members. Keys compare with the default ordinal
			/// string comparer, so case matters; the indexer throws KeyNotFoundException for an
			/// unknown name, while TryGetValue returns false.
			/// </summary>
			public static Dictionary<string, EaseFunction> EaseByType = new Dictionary<string, EaseFunction>
			{
				{ EaseType.EaseNone.ToString(), EaseNone },
				{ EaseType.EaseInQuad.ToString(), EaseInQuad },
				{ EaseType.EaseOutQuad.ToString(), EaseOutQuad },
				{ EaseType.EaseInOutQuad.ToString(), EaseInOutQuad },
				{ EaseType.EaseOutInQuad.ToString(), EaseOutInQuad },
				{ EaseType.EaseInCubic.ToString(), EaseInCubic },
				{ EaseType.EaseOutCubic.ToString(), EaseOutCubic },
				{ EaseType.EaseInOutCubic.ToString(), EaseInOutCubic },
				{ EaseType.EaseOutInCubic.ToString(), EaseOutInCubic },
				{ EaseType.EaseInQuart.ToString(), EaseInQuart },
				{ EaseType.EaseOutQuart.ToString(), EaseOutQuart },
				{ EaseType.EaseInOutQuart.ToString(), EaseInOutQuart },
				{ EaseType.EaseOutInQuart.ToString(), EaseOutInQuart },
				{ EaseType.EaseInQuint.ToString(), EaseInQuint },
				{ EaseType.EaseOutQuint.ToString(), EaseOutQuint },
				{ EaseType.EaseInOutQuint.ToString(), EaseInOutQuint },
				{ EaseType.EaseOutInQuint.ToString(), EaseOutInQuint },
				{ EaseType.EaseInSine.ToString(), EaseInSine },
				{ EaseType.EaseOutSine.ToString(), EaseOutSine },
				{ EaseType.EaseInOutSine.ToString(), EaseInOutSine },
				{ EaseType.EaseOutInSine.ToString(), EaseOutInSine },
				{ EaseType.EaseInExpo.ToString(), EaseInExpo },
				{ EaseType.EaseOutExpo.ToString(), EaseOutExpo },
				{ EaseType.EaseInOutExpo.ToString(), EaseInOutExpo },
				{ EaseType.EaseOutInExpo.ToString(), EaseOutInExpo },
				{ EaseType.EaseInCirc.ToString(), EaseInCirc },
				{ EaseType.EaseOutCirc.ToString(), EaseOutCirc },
				{ EaseType.EaseInOutCirc.ToString(), EaseInOutCirc },
				{ EaseType.EaseOutInCirc.ToString(), EaseOutInCirc },
				{ EaseType.EaseInElastic.ToString(), EaseInElastic },
				{ EaseType.EaseOutElastic.ToString(), EaseOutElastic },
				{ EaseType.EaseInOutElastic.ToString(), EaseInOutElastic },
				{ EaseType.EaseOutInElastic.ToString(), EaseOutInElastic },
				{ EaseType.EaseInBack.ToString(), EaseInBack },
				{ EaseType.EaseOutBack.ToString(), EaseOutBack },
				{ EaseType.EaseInOutBack.ToString(), EaseInOutBack },
				{ EaseType.EaseOutInBack.ToString(), EaseOutInBack },
				{ EaseType.EaseInBounce.ToString(), EaseInBounce },
				{ EaseType.EaseOutBounce.ToString(), EaseOutBounce },
				{ EaseType.EaseInOutBounce.ToString(), EaseInOutBounce },
				{ EaseType.EaseOutInBounce.ToString(), EaseOutInBounce }
			};

			/// <summary>
			/// Linear: t = 0.25, b = 10, c = 20 gives 15.
			/// </summary>
			public static float EaseNone(float t, float b, float c)
			{
				return c * t + b;
			}

			/// <summary>
			/// t = 0.5 gives b + 0.25c, so the value starts slowly and speeds up.
			/// </summary>
			public static float EaseInQuad(float t, float b, float c)
			{
				return c * t * t + b;
			}

			public static float EaseOutQuad(float t, float b, float c)
			{
				// Expands to c·(2t − t²); t = 0.5 gives b + 0.75c.
				return -c * t * (t - 2) + b;
			}

			/// <summary>
			/// Rescales t to 0..2 and uses a quadratic per half, meeting at b + 0.5c when t = 0.5.
			/// Traced: t = 0.25 gives 2c·0.0625 = 0.125c; t = 0.75 gives −0.5c·((0.5)(−1.5) − 1) =
			/// 0.875c.
			/// </summary>
			public static float EaseInOutQuad(float t, float b, float c)
			{
				if (t * 2f < 1)
				{
					return ((c * 2f) * t * t) + b;
				}
				return -c * 0.5f * ((t * 2 - 1) * (t * 2 - 3) - 1) + b;
			}

			/// <summary>
			/// Runs EaseOutQuad over the first half with doubled t and half the change, then
			/// EaseInQuad from the midpoint b + c/2. t = 0.25 gives EaseOutQuad(0.5, b, c/2) = b +
			/// 0.375c; at t = 0.5 the second branch starts at exactly b + c/2, so the halves join.
			/// </summary>
			public static float EaseOutInQuad(float t, float b, float c)
			{
				if (t < 0.5f)
				{
					return EasingUtils.Float.EaseOutQuad(t * 2, b, c / 2);
				}
				return EasingUtils.Float.EaseInQuad((t * 2) - 1, b + (c / 2), c / 2);
			}

			public static float EaseInCubic(float t, float b, float c)
			{
				return c * t * t * t + b;
			}

			public static float EaseOutCubic(float t, float b, float c)
			{
				// The assignment shifts t by −1 before it is cubed; t is a value parameter, so the
				// caller's variable is untouched. t = 0.5 gives (−0.125 + 1)c = 0.875c.
				return c * ((t = t - 1) * t * t + 1) + b;
			}

			/// <summary>
			/// Dividing by 0.5 maps t to 0..2; the second half shifts it to −1..0. t = 0.75 becomes
			/// 1.5, then −0.5, giving c/2·(−0.125 + 2) = 0.9375c.
			/// </summary>
			public static float EaseInOutCubic(float t, float b, float c)
			{
				if ((t = t / 0.5f) < 1)
				{
					return c / 2 * t * t * t + b;
				}
				return c / 2 * ((t = t - 2) * t * t + 2) + b;
			}

			/// <summary>
			/// Same half-split as EaseOutInQuad, using the cubic curves.
			/// </summary>
			public static float EaseOutInCubic(float t, float b, float c)
			{
				if (t < 0.5f)
				{
					return EasingUtils.Float.EaseOutCubic(t * 2, b, c / 2);
				}
				return EasingUtils.Float.EaseInCubic((t * 2) - 1, b + (c / 2), c / 2);
			}

			public static float EaseInQuart(float t, float b, float c)
			{
				return c * t * t * t * t + b;
			}

			public static float EaseOutQuart(float t, float b, float c)
			{
				// The sign outside undoes the even power: t = 0.5 gives −c·(0.0625 − 1) = 0.9375c.
				return -c * ((t = t - 1) * t * t * t - 1) + b;
			}

			public static float EaseInOutQuart(float t, float b, float c)
			{
				// t = 0.75 becomes 1.5, then −0.5, giving −c/2·(0.0625 − 2) = 0.96875c.
				if ((t = t / 0.5f) < 1)
				{
					return c / 2 * t * t * t * t + b;
				}
				return -c / 2 * ((t = t - 2) * t * t * t - 2) + b;
			}

			/// <summary>
			/// Same half-split, using the quartic curves.
			/// </summary>
			public static float EaseOutInQuart(float t, float b, float c)
			{
				if (t < 0.5f)
				{
					return EasingUtils.Float.EaseOutQuart(t * 2, b, c / 2);
				}
				return EasingUtils.Float.EaseInQuart((t * 2) - 1, b + (c / 2), c / 2);
			}

			public static float EaseInQuint(float t, float b, float c)
			{
				return c * t * t * t * t * t + b;
			}

			public static float EaseOutQuint(float t, float b, float c)
			{
				// t = 0.5 gives c·(−0.03125 + 1) = 0.96875c.
				return c * ((t = t - 1) * t * t * t * t + 1) + b;
			}

			public static float EaseInOutQuint(float t, float b, float c)
			{
				// Second half uses +2 like the cubic case, because the odd power keeps the sign of
				// t.
				if ((t = t / 0.5f) < 1)
				{
					return c / 2 * t * t * t * t * t + b;
				}
				return c / 2 * ((t = t - 2) * t * t * t * t + 2) + b;
			}

			/// <summary>
			/// Same half-split, using the quintic curves.
			/// </summary>
			public static float EaseOutInQuint(float t, float b, float c)
			{
				if (t < 0.5f)
				{
					return EasingUtils.Float.EaseOutQuint(t * 2, b, c / 2);
				}
				return EasingUtils.Float.EaseInQuint((t * 2) - 1, b + (c / 2), c / 2);
			}

			public static float EaseInSine(float t, float b, float c)
			{
				// Equals c·(1 − cos(tπ/2)) + b; at t = 1 the cosine is near 0, so the end matches
				// b + c only up to float rounding of Mathf.Cos.
				return -c * Mathf.Cos(t * (Mathf.PI / 2)) + c + b;
			}

			public static float EaseOutSine(float t, float b, float c)
			{
				return c * Mathf.Sin(t * (Mathf.PI / 2)) + b;
			}

			public static float EaseInOutSine(float t, float b, float c)
			{
				// Half a cosine wave over t; t = 0.5 gives −c/2·(0 − 1) = b + 0.5c.
				return -c / 2 * (Mathf.Cos(Mathf.PI * t) - 1) + b;
			}

			public static float EaseOutInSine(float t, float b, float c)
			{
				// Same half-split, using the sine curves.
				if (t < 0.5f)
				{
					return EasingUtils.Float.EaseOutSine(t * 2, b, c / 2);
				}
				return EasingUtils.Float.EaseInSine((t * 2) - 1, b + (c / 2), c / 2);
			}

			public static float EaseInExpo(float t, float b, float c)
			{
				// t = 0 returns exactly b, because 2^(10·(0 − 1)) ≈ 0.000977 would leave a small
				// offset; the 0.001c subtraction pulls the rest of the curve down by about that
				// amount. Traced at t = 1: c + b − 0.001c = b + 0.999c.
				return (t == 0) ? b : c * Mathf.Pow(2, 10 * (t - 1)) + b - (c * 0.001f);
			}

			public static float EaseOutExpo(float t, float b, float c)
			{
				// t = 1 returns exactly b + c; otherwise the 1.001 scale offsets the 2^−10
				// remainder, since 1.001·(1 − 2^−10) ≈ 1.00002. At t = 0 the bracket is 0, giving
				// b.
				return (t == 1) ? b + c : (c * 1.001f) * (-Mathf.Pow(2, -10 * t) + 1) + b;
			}

			/// <summary>
			/// Endpoints return exact values before t is rescaled to 0..2.
			/// </summary>
			public static float EaseInOutExpo(float t, float b, float c)
			{
				if (t == 0)
				{
					return b;
				}
				if (t == 1)
				{
					return b + c;
				}
				if ((t = t / (1f / 2f)) < 1)
				{
					return c / 2 * Mathf.Pow(2, 10 * (t - 1)) + b - (c * 0.0005f);
				}
				// The pre-decrement moves t into 0..1 before Pow reads it. At t = 0.5 the rescaled
				// value is 1, so this branch runs: −2^0 + 2 = 1, giving b + 0.50025c.
				return (c / 2) * 1.0005f * (-Mathf.Pow(2, -10 * --t) + 2) + b;
			}

			public static float EaseOutInExpo(float t, float b, float c)
			{
				// Same half-split, using the exponential curves.
				if (t < 0.5f)
				{
					return EasingUtils.Float.EaseOutExpo(t * 2, b, c / 2);
				}
				return EasingUtils.Float.EaseInExpo((t * 2) - 1, b + (c / 2), c / 2);
			}

			public static float EaseInCirc(float t, float b, float c)
			{
				// Mathf.Sqrt of a negative number returns NaN, so t outside −1..1 yields NaN. t =
				// 0.5 gives −c·(0.866 − 1) ≈ 0.134c.
				return -c * (Mathf.Sqrt(1 - t * t) - 1) + b;
			}

			public static float EaseOutCirc(float t, float b, float c)
			{
				// Shifts t by −1 inside the root; t = 0.5 gives c·√0.75 ≈ 0.866c.
				return c * Mathf.Sqrt(1 - (t = t - 1) * t) + b;
			}

			/// <summary>
			/// Each half is a quarter circle scaled by c/2; the second half shifts the rescaled t
			/// to −1..0, with the same NaN range as EaseInCirc.
			/// </summary>
			public static float EaseInOutCirc(float t, float b, float c)
			{
				if ((t = t / 0.5f) < 1)
				{
					return -c / 2 * (Mathf.Sqrt(1 - t * t) - 1) + b;
				}
				return c / 2 * (Mathf.Sqrt(1 - (t = t - 2) * t) + 1) + b;
			}

			public static float EaseOutInCirc(float t, float b, float c)
			{
				// Same half-split, using the circular curves.
				if (t < 0.5f)
				{
					return EasingUtils.Float.EaseOutCirc(t * 2, b, c / 2);
				}
				return EasingUtils.Float.EaseInCirc((t * 2) - 1, b + (c / 2), c / 2);
			}

			public static float EaseInElastic(float t, float b, float c)
			{
				// Endpoints return exact values, so the decaying oscillation does not leave a
				// residue at either end.
				if (t == 0)
				{
					return b;
				}
				if (t == 1)
				{
					return b + c;
				}

				// d is the oscillation period in t units.
				float d = 0.3f;
				float s;
				float a = 0f;
				// a starts at 0, so this branch sets amplitude a to c and phase offset s to a
				// quarter period (0.075).
				if (a == 0f || a < Mathf.Abs(c))
				{
					a = c;
					s = d / 4;
				}
				else
				{
					s = d / (2 * Mathf.PI) * Mathf.Asin(c / a);
				}
				// C# evaluates left to right, so t is shifted by −1 inside Pow before Sin reads
				// it. t = 0.5: 2^−5 = 0.03125 and sin((−0.575)·2π/0.3) ≈ 0.5, giving about b −
				// 0.0156c, which is below the start.
				return -(a * Mathf.Pow(2, 10 * (t = t - 1)) * Mathf.Sin((t - s) * (2 * Mathf.PI) / d)) + b;
			}

			/// <summary>
			/// Mirror of EaseInElastic: the oscillation decays toward b + c instead of growing away
			/// from b.
			/// </summary>
			public static float EaseOutElastic(float t, float b, float c)
			{
				if (t == 0)
				{
					return b;
				}
				if (t == 1)
				{
					return b + c;
				}

				float d = 0.3f;
				float s;
				float a = 0f;
				if (a == 0f || a < Mathf.Abs(c))
				{
					a = c;
					s = d / 4;
				}
				else
				{
					s = d / (2 * Mathf.PI) * Mathf.Asin(c / a);
				}
				// t = 0.5: 2^−5 = 0.03125 and sin(0.425·2π/0.3) ≈ 0.5, giving about b + 1.0156c,
				// which overshoots the target.
				return a * Mathf.Pow(2, -10 * t) * Mathf.Sin((t - s) * (2 * Mathf.PI) / d) + c + b;
			}

			public static float EaseInOutElastic(float t, float b, float c)
			{
				if (t == 0)
				{
					return b;
				}
				// The end check runs after t is rescaled to 0..2, so it matches an original t of
				// 1.
				if ((t = t / (1f / 2f)) == 2)
				{
					return b + c;
				}

				// The period is 1.5 times longer than in the one-sided elastic curves.
				float d = 0.3f * 1.5f;
				float s;
				float a = 0f;
				if (a == 0f || a < Mathf.Abs(c))
				{
					a = c;
					s = d / 4;
				}
				else
				{
					s = d / (2 * Mathf.PI) * Mathf.Asin(c / a);
				}
				if (t < 1)
				{
					// First half: the in-elastic form at half amplitude, with t shifted to −1..0
					// inside Pow as in EaseInElastic.
					return -0.5f * (a * Mathf.Pow(2, 10 * (t = t - 1)) * Mathf.Sin((t - s) * (2 * Mathf.PI) / d)) + b;
				}
				// Second half: the out-elastic form at half amplitude, added to c so it settles on
				// b + c.
				return a * Mathf.Pow(2, -10 * (t = t - 1)) * Mathf.Sin((t - s) * (2 * Mathf.PI) / d) * 0.5f + c + b;
			}

			public static float EaseOutInElastic(float t, float b, float c)
			{
				// Same half-split, using the elastic curves.
				if (t < 0.5f)
				{
					return EasingUtils.Float.EaseOutElastic(t * 2, b, c / 2);
				}
				return EasingUtils.Float.EaseInElastic((t * 2) - 1, b + (c / 2), c / 2);
			}

			public static float EaseInBack(float t, float b, float c)
			{
				// s sets how far the curve dips before moving forward. t = 0.5 gives
				// c·0.25·(2.70158·0.5 − 1.70158) ≈ −0.0877c, which is below b.
				float s = 1.70158f;
				return c * t * t * ((s + 1) * t - s) + b;
			}

			public static float EaseOutBack(float t, float b, float c)
			{
				float s = 1.70158f;
				// After the shift, t = 0.5 gives c·(0.25·0.35079 + 1) ≈ 1.0877c, which overshoots
				// the target before settling.
				return c * ((t = t - 1) * t * ((s + 1) * t + s) + 1) + b;
			}

			/// <summary>
			/// s is scaled by 1.525 (to about 2.595) inside whichever branch runs; as a local it is
			/// scaled once per call.
			/// </summary>
			public static float EaseInOutBack(float t, float b, float c)
			{
				float s = 1.70158f;
				if ((t = t / 0.5f) < 1)
				{
					return c / 2 * (t * t * (((s *= (1.525f)) + 1) * t - s)) + b;
				}
				return c / 2 * ((t = t - 2) * t * (((s *= (1.525f)) + 1) * t + s) + 2) + b;
			}

			public static float EaseOutInBack(float t, float b, float c)
			{
				// Same half-split, using the back curves.
				if (t < 0.5f)
				{
					return EasingUtils.Float.EaseOutBack(t * 2, b, c / 2);
				}
				return EasingUtils.Float.EaseInBack((t * 2) - 1, b + (c / 2), c / 2);
			}

			public static float EaseInBounce(float t, float b, float c)
			{
				// Plays EaseOutBounce in reverse with a zero base and subtracts it from c. At t =
				// 0, EaseOutBounce(1, 0, c) = c, so the result is b.
				return c - EasingUtils.Float.EaseOutBounce(1 - t, 0, c) + b;
			}

			/// <summary>
			/// Four parabolic arcs split at 1/2.75, 2/2.75 and 2.5/2.75; 7.5625 is 2.75², so each
			/// arc reaches exactly 1 at its edges. The low points of the bounces are 0.75, 0.9375
			/// and 0.984375 of c. At t = 1/2.75 both the first and second arcs give c.
			/// </summary>
			public static float EaseOutBounce(float t, float b, float c)
			{
				if (t < (1f / 2.75f))
				{
					return c * (7.5625f * t * t) + b;
				}
				else if (t < (2f / 2.75f))
				{
					// The compound assignment shifts t to the arc's centre before it is squared,
					// as in the two branches below.
					return c * (7.5625f * (t -= (1.5f / 2.75f)) * t + .75f) + b;
				}
				else if (t < (2.5f / 2.75f))
				{
					return c * (7.5625f * (t -= (2.25f / 2.75f)) * t + .9375f) + b;
				}
				else
				{
					return c * (7.5625f * (t -= (2.625f / 2.75f)) * t + .984375f) + b;
				}
			}

			/// <summary>
			/// Each half calls its bounce with base 0 and scales the result by 0.5, then adds b
			/// (and c/2 in the second half), so the halves meet at b + c/2.
			/// </summary>
			public static float EaseInOutBounce(float t, float b, float c)
			{
				if (t < 0.5f)
				{
					return EasingUtils.Float.EaseInBounce(t * 2, 0, c) * .5f + b;
				}
				else
				{
					return EasingUtils.Float.EaseOutBounce(t * 2 - 1, 0, c) * .5f + c * .5f + b;
				}
			}

			public static float EaseOutInBounce(float t, float b, float c)
			{
				// Same half-split, using the bounce curves.
				if (t < 0.5f)
				{
					return EasingUtils.Float.EaseOutBounce(t * 2, b, c / 2);
				}
				return EasingUtils.Float.EaseInBounce((t * 2) - 1, b + (c / 2), c / 2);
			}
		}

		/// <summary>
		/// Same formulas as Float, applied per component through UnityEngine.Vector3 operators,
		/// with the scalar terms still computed as floats. This class's name shadows the engine
		/// type inside EasingUtils, so the engine type is written fully qualified.
		/// </summary>
		public class Vector3
		{
			public delegate UnityEngine.Vector3 EaseFunction(float t, UnityEngine.Vector3 b, UnityEngine.Vector3 c);

			/// <summary>
			/// 37 entries: every EaseType name except the four elastic ones, whose lookup through
			/// the indexer throws KeyNotFoundException.
			/// </summary>
			public static Dictionary<string, EaseFunction> EaseByType = new Dictionary<string, EaseFunction>
			{
				{ EaseType.EaseNone.ToString(), EaseNone },
				{ EaseType.EaseInQuad.ToString(), EaseInQuad },
				{ EaseType.EaseOutQuad.ToString(), EaseOutQuad },
				{ EaseType.EaseInOutQuad.ToString(), EaseInOutQuad },
				{ EaseType.EaseOutInQuad.ToString(), EaseOutInQuad },
				{ EaseType.EaseInCubic.ToString(), EaseInCubic },
				{ EaseType.EaseOutCubic.ToString(), EaseOutCubic },
				{ EaseType.EaseInOutCubic.ToString(), EaseInOutCubic },
				{ EaseType.EaseOutInCubic.ToString(), EaseOutInCubic },
				{ EaseType.EaseInQuart.ToString(), EaseInQuart },
				{ EaseType.EaseOutQuart.ToString(), EaseOutQuart },
				{ EaseType.EaseInOutQuart.ToString(), EaseInOutQuart },
				{ EaseType.EaseOutInQuart.ToString(), EaseOutInQuart },
				{ EaseType.EaseInQuint.ToString(), EaseInQuint },
				{ EaseType.EaseOutQuint.ToString(), EaseOutQuint },
				{ EaseType.EaseInOutQuint.ToString(), EaseInOutQuint },
				{ EaseType.EaseOutInQuint.ToString(), EaseOutInQuint },
				{ EaseType.EaseInSine.ToString(), EaseInSine },
				{ EaseType.EaseOutSine.ToString(), EaseOutSine },
				{ EaseType.EaseInOutSine.ToString(), EaseInOutSine },
				{ EaseType.EaseOutInSine.ToString(), EaseOutInSine },
				{ EaseType.EaseInExpo.ToString(), EaseInExpo },
				{ EaseType.EaseOutExpo.ToString(), EaseOutExpo },
				{ EaseType.EaseInOutExpo.ToString(), EaseInOutExpo },
				{ EaseType.EaseOutInExpo.ToString(), EaseOutInExpo },
				{ EaseType.EaseInCirc.ToString(), EaseInCirc },
				{ EaseType.EaseOutCirc.ToString(), EaseOutCirc },
				{ EaseType.EaseInOutCirc.ToString(), EaseInOutCirc },
				{ EaseType.EaseOutInCirc.ToString(), EaseOutInCirc },
				{ EaseType.EaseInBack.ToString(), EaseInBack },
				{ EaseType.EaseOutBack.ToString(), EaseOutBack },
				{ EaseType.EaseInOutBack.ToString(), EaseInOutBack },
				{ EaseType.EaseOutInBack.ToString(), EaseOutInBack },
				{ EaseType.EaseInBounce.ToString(), EaseInBounce },
				{ EaseType.EaseOutBounce.ToString(), EaseOutBounce },
				{ EaseType.EaseInOutBounce.ToString(), EaseInOutBounce },
				{ EaseType.EaseOutInBounce.ToString(), EaseOutInBounce }
			};

			public static UnityEngine.Vector3 EaseNone(float t, UnityEngine.Vector3 b, UnityEngine.Vector3 c)
			{
				return c * t + b;
			}

			public static UnityEngine.Vector3 EaseInQuad(float t, UnityEngine.Vector3 b, UnityEngine.Vector3 c)
			{
				return c * t * t + b;
			}

			public static UnityEngine.Vector3 EaseOutQuad(float t, UnityEngine.Vector3 b, UnityEngine.Vector3 c)
			{
				// Unary minus negates each component of c.
				return -c * t * (t - 2) + b;
			}

			public static UnityEngine.Vector3 EaseInOutQuad(float t, UnityEngine.Vector3 b, UnityEngine.Vector3 c)
			{
				if (2f * t < 1)
				{
					return ((c * 2f) * t * t) + b;
				}
				// Same as the float version; −(c / 2) equals −c·0.5.
				return -(c / 2) * ((t * 2 - 1) * (t * 2 - 3) - 1) + b;
			}

			public static UnityEngine.Vector3 EaseOutInQuad(float t, UnityEngine.Vector3 b, UnityEngine.Vector3 c)
			{
				if (t < 0.5f)
				{
					return EasingUtils.Vector3.EaseOutQuad(t * 2, b, c / 2);
				}
				// Same half-split as the float EaseOutInQuad: the second half starts from b + c/2.
				return EasingUtils.Vector3.EaseInQuad((t * 2) - 1, b + (c / 2), c / 2);
			}

			public static UnityEngine.Vector3 EaseInCubic(float t, UnityEngine.Vector3 b, UnityEngine.Vector3 c)
			{
				return c * t * t * t + b;
			}

			public static UnityEngine.Vector3 EaseOutCubic(float t, UnityEngine.Vector3 b, UnityEngine.Vector3 c)
			{
				return c * ((t = t - 1) * t * t + 1) + b;
			}

			public static UnityEngine.Vector3 EaseInOutCubic(float t, UnityEngine.Vector3 b, UnityEngine.Vector3 c)
			{
				if ((t = t / 0.5f) < 1)
				{
					return c / 2 * t * t * t + b;
				}
				return c / 2 * ((t = t - 2) * t * t + 2) + b;
			}

			public static UnityEngine.Vector3 EaseOutInCubic(float t, UnityEngine.Vector3 b, UnityEngine.Vector3 c)
			{
				if (t < 0.5f)
				{
					return EasingUtils.Vector3.EaseOutCubic(t * 2, b, c / 2);
				}
				return EasingUtils.Vector3.EaseInCubic((t * 2) - 1, b + (c / 2), c / 2);
			}

			public static UnityEngine.Vector3 EaseInQuart(float t, UnityEngine.Vector3 b, UnityEngine.Vector3 c)
			{
				return c * t * t * t * t + b;
			}

			public static UnityEngine.Vector3 EaseOutQuart(float t, UnityEngine.Vector3 b, UnityEngine.Vector3 c)
			{
				return -c * ((t = t - 1) * t * t * t - 1) + b;
			}

			public static UnityEngine.Vector3 EaseInOutQuart(float t, UnityEngine.Vector3 b, UnityEngine.Vector3 c)
			{
				if ((t = t / 0.5f) < 1)
				{
					return c / 2 * t * t * t * t + b;
				}
				return -c / 2 * ((t = t - 2) * t * t * t - 2) + b;
			}

			public static UnityEngine.Vector3 EaseOutInQuart(float t, UnityEngine.Vector3 b, UnityEngine.Vector3 c)
			{
				if (t < 0.5f)
				{
					return EasingUtils.Vector3.EaseOutQuart(t * 2, b, c / 2);
				}
				return EasingUtils.Vector3.EaseInQuart((t * 2) - 1, b + (c / 2), c / 2);
			}

			public static UnityEngine.Vector3 EaseInQuint(float t, UnityEngine.Vector3 b, UnityEngine.Vector3 c)
			{
				return c * t * t * t * t * t + b;
			}

			public static UnityEngine.Vector3 EaseOutQuint(float t, UnityEngine.Vector3 b, UnityEngine.Vector3 c)
			{
				return c * ((t = t - 1) * t * t * t * t + 1) + b;
			}

			public static UnityEngine.Vector3 EaseInOutQuint(float t, UnityEngine.Vector3 b, UnityEngine.Vector3 c)
			{
				if ((t = t / 0.5f) < 1)
				{
					return c / 2 * t * t * t * t * t + b;
				}
				return c / 2 * ((t = t - 2) * t * t * t * t + 2) + b;
			}

			public static UnityEngine.Vector3 EaseOutInQuint(float t, UnityEngine.Vector3 b, UnityEngine.Vector3 c)
			{
				if (t < 0.5f)
				{
					return EasingUtils.Vector3.EaseOutQuint(t * 2, b, c / 2);
				}
				return EasingUtils.Vector3.EaseInQuint((t * 2) - 1, b + (c / 2), c / 2);
			}

			public static UnityEngine.Vector3 EaseInSine(float t, UnityEngine.Vector3 b, UnityEngine.Vector3 c)
			{
				return -c * Mathf.Cos(t * (Mathf.PI / 2)) + c + b;
			}

			public static UnityEngine.Vector3 EaseOutSine(float t, UnityEngine.Vector3 b, UnityEngine.Vector3 c)
			{
				return c * Mathf.Sin(t * (Mathf.PI / 2)) + b;
			}

			public static UnityEngine.Vector3 EaseInOutSine(float t, UnityEngine.Vector3 b, UnityEngine.Vector3 c)
			{
				return -c / 2 * (Mathf.Cos(Mathf.PI * t) - 1) + b;
			}

			public static UnityEngine.Vector3 EaseOutInSine(float t, UnityEngine.Vector3 b, UnityEngine.Vector3 c)
			{
				if (t < 0.5f)
				{
					return EasingUtils.Vector3.EaseOutSine(t * 2, b, c / 2);
				}
				return EasingUtils.Vector3.EaseInSine((t * 2) - 1, b + (c / 2), c / 2);
			}

			public static UnityEngine.Vector3 EaseInExpo(float t, UnityEngine.Vector3 b, UnityEngine.Vector3 c)
			{
				// Same exact-start special case and 0.001c offset as the float version.
				return (t == 0) ? b : c * Mathf.Pow(2, 10 * (t - 1)) + b - (c * 0.001f);
			}

			public static UnityEngine.Vector3 EaseOutExpo(float t, UnityEngine.Vector3 b, UnityEngine.Vector3 c)
			{
				// Same exact-end special case and 1.001 scale as the float version.
				return (t == 1) ? b + c : (c * 1.001f) * (-Mathf.Pow(2, -10 * t) + 1) + b;
			}

			public static UnityEngine.Vector3 EaseInOutExpo(float t, UnityEngine.Vector3 b, UnityEngine.Vector3 c)
			{
				if (t == 0)
				{
					return b;
				}
				if (t == 1)
				{
					return b + c;
				}
				if ((t = t / (1f / 2f)) < 1)
				{
					return c / 2 * Mathf.Pow(2, 10 * (t - 1)) + b - (c * 0.0005f);
				}
				// Pre-decrement moves t into 0..1 before Pow reads it, as in the float version.
				return (c / 2) * 1.0005f * (-Mathf.Pow(2, -10 * --t) + 2) + b;
			}

			public static UnityEngine.Vector3 EaseOutInExpo(float t, UnityEngine.Vector3 b, UnityEngine.Vector3 c)
			{
				if (t < 0.5f)
				{
					return EasingUtils.Vector3.EaseOutExpo(t * 2, b, c / 2);
				}
				return EasingUtils.Vector3.EaseInExpo((t * 2) - 1, b + (c / 2), c / 2);
			}

			public static UnityEngine.Vector3 EaseInCirc(float t, UnityEngine.Vector3 b, UnityEngine.Vector3 c)
			{
				// NaN from Mathf.Sqrt for t outside −1..1 is multiplied into every component.
				return -c * (Mathf.Sqrt(1 - t * t) - 1) + b;
			}

			public static UnityEngine.Vector3 EaseOutCirc(float t, UnityEngine.Vector3 b, UnityEngine.Vector3 c)
			{
				return c * Mathf.Sqrt(1 - (t = t - 1) * t) + b;
			}

			public static UnityEngine.Vector3 EaseInOutCirc(float t, UnityEngine.Vector3 b, UnityEngine.Vector3 c)
			{
				if ((t = t / 0.5f) < 1)
				{
					return -c / 2 * (Mathf.Sqrt(1 - t * t) - 1) + b;
				}
				return c / 2 * (Mathf.Sqrt(1 - (t = t - 2) * t) + 1) + b;
			}

			public static UnityEngine.Vector3 EaseOutInCirc(float t, UnityEngine.Vector3 b, UnityEngine.Vector3 c)
			{
				if (t < 0.5f)
				{
					return EasingUtils.Vector3.EaseOutCirc(t * 2, b, c / 2);
				}
				return EasingUtils.Vector3.EaseInCirc((t * 2) - 1, b + (c / 2), c / 2);
			}

			public static UnityEngine.Vector3 EaseInBack(float t, UnityEngine.Vector3 b, UnityEngine.Vector3 c)
			{
				float s = 1.70158f;
				return c * t * t * ((s + 1) * t - s) + b;
			}

			public static UnityEngine.Vector3 EaseOutBack(float t, UnityEngine.Vector3 b, UnityEngine.Vector3 c)
			{
				float s = 1.70158f;
				return c * ((t = t - 1) * t * ((s + 1) * t + s) + 1) + b;
			}

			public static UnityEngine.Vector3 EaseInOutBack(float t, UnityEngine.Vector3 b, UnityEngine.Vector3 c)
			{
				float s = 1.70158f;
				if ((t = t / 0.5f) < 1)
				{
					// s is scaled by 1.525 once per call, in whichever branch runs.
					return c / 2 * (t * t * (((s *= (1.525f)) + 1) * t - s)) + b;
				}
				return c / 2 * ((t = t - 2) * t * (((s *= (1.525f)) + 1) * t + s) + 2) + b;
			}

			public static UnityEngine.Vector3 EaseOutInBack(float t, UnityEngine.Vector3 b, UnityEngine.Vector3 c)
			{
				if (t < 0.5f)
				{
					return EasingUtils.Vector3.EaseOutBack(t * 2, b, c / 2);
				}
				return EasingUtils.Vector3.EaseInBack((t * 2) - 1, b + (c / 2), c / 2);
			}

			public static UnityEngine.Vector3 EaseInBounce(float t, UnityEngine.Vector3 b, UnityEngine.Vector3 c)
			{
				// Vector3.zero takes the place of the float 0 base so the reversed bounce is
				// measured from the origin.
				return c - EasingUtils.Vector3.EaseOutBounce(1 - t, UnityEngine.Vector3.zero, c) + b;
			}

			/// <summary>
			/// Same four arcs and split points as the float EaseOutBounce.
			/// </summary>
			public static UnityEngine.Vector3 EaseOutBounce(float t, UnityEngine.Vector3 b, UnityEngine.Vector3 c)
			{
				if (t < (1f / 2.75f))
				{
					return c * (7.5625f * t * t) + b;
				}
				else if (t < (2f / 2.75f))
				{
					return c * (7.5625f * (t -= (1.5f / 2.75f)) * t + .75f) + b;
				}
				else if (t < (2.5f / 2.75f))
				{
					return c * (7.5625f * (t -= (2.25f / 2.75f)) * t + .9375f) + b;
				}
				else
				{
					return c * (7.5625f * (t -= (2.625f / 2.75f)) * t + .984375f) + b;
				}
			}

			public static UnityEngine.Vector3 EaseInOutBounce(float t, UnityEngine.Vector3 b, UnityEngine.Vector3 c)
			{
				if (t < 0.5f)
				{
					// Each half is scaled by 0.5 and then offset by b, as in the float version.
					return EasingUtils.Vector3.EaseInBounce(t * 2, UnityEngine.Vector3.zero, c) * .5f + b;
				}
				else
				{
					return EasingUtils.Vector3.EaseOutBounce(t * 2 - 1, UnityEngine.Vector3.zero, c) * .5f + c * .5f + b;
				}
			}

			public static UnityEngine.Vector3 EaseOutInBounce(float t, UnityEngine.Vector3 b, UnityEngine.Vector3 c)
			{
				if (t < 0.5f)
				{
					// Same half-split, using the Vector3 bounce curves.
					return EasingUtils.Vector3.EaseOutBounce(t * 2, b, c / 2);
				}
				return EasingUtils.Vector3.EaseInBounce((t * 2) - 1, b + (c / 2), c / 2);
			}
		}

		/// <summary>
		/// Converts time into progress. When elapsedTime ≥ totalTime, t is 1, which also covers
		/// totalTime = 0 without dividing by zero. Otherwise t = elapsed / total, e.g. 0.5 of 2
		/// gives 0.25. A negative elapsedTime gives a negative t, which is passed through
		/// unchanged.
		/// </summary>
		public static float Tween(float source, float target, float elapsedTime, float totalTime, Float.EaseFunction func)
		{
			if (elapsedTime >= totalTime)
			{
				elapsedTime = totalTime;
			}
			float t = (elapsedTime >= totalTime) ? 1f : elapsedTime / totalTime;
			return Tween(source, target, t, func);
		}

		/// <summary>
		/// Passes the change as target − source, so the curves run from source toward target.
		/// Source 10 and target 4 give c = −6.
		/// </summary>
		public static float Tween(float source, float target, float t, Float.EaseFunction func)
		{
			return func(t, source, target - source);
		}

		/// <summary>
		/// Vector3 counterpart of the timed float Tween, with the same t rules.
		/// </summary>
		public static UnityEngine.Vector3 Tween(UnityEngine.Vector3 source, UnityEngine.Vector3 target, float elapsedTime, float totalTime, Vector3.EaseFunction func)
		{
			if (elapsedTime >= totalTime)
			{
				elapsedTime = totalTime;
			}
			float t = (elapsedTime >= totalTime) ? 1f : elapsedTime / totalTime;
			return Tween(source, target, t, func);
		}

		/// <summary>
		/// Component-wise change target − source; curves whose value at t = 1 is b + c land exactly
		/// on target.
		/// </summary>
		public static UnityEngine.Vector3 Tween(UnityEngine.Vector3 source, UnityEngine.Vector3 target, float t, Vector3.EaseFunction func)
		{
			return func(t, source, target - source);
		}
	}
}
