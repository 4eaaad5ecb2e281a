/*
 * Grade display variant that plays animator states instead of scaling icons. With animation it
 * spawns a glow prefab as a child and, at the end of the frame, plays the state named after the
 * grade on both animators. Without animation it removes its Animator and falls back to the base
 * static display.
 */
using System.Collections;
using Garvotor.Utils.Assets;
using UnityEngine;

namespace Game.UI
{
    public class AnimationGradeViewController : GradeViewController
	{
		protected override void ShowGrade(int grade, bool anim)
		{
			var animator = GetComponent<Animator>();
			if (anim)
			{
				var glow = Instantiate(AssetsManager.LoadPrefab("Prefabs/Maps/StagesRatingGlow"), transform);
				var glowAnimator = glow.GetComponent<Animator>();
				// Grade 2 plays the state "grade_2".
				var animName = $"grade_{grade}";
				StartCoroutine(AnimWithDelay(animator, glowAnimator, animName));
			}
			else
			{
				Destroy(animator);
				base.ShowGrade(grade, anim);
			}
		}

		private IEnumerator AnimWithDelay(Animator gradeAnimator, Animator glowAnimator, string animName)
		{
			yield return new WaitForEndOfFrame();
			glowAnimator.Play(animName);
			gradeAnimator.Play(animName);
		}	
	}
}
