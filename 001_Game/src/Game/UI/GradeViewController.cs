/*
 * Shows a grade as a row of icons. Every icon starts at zero scale. Icons below the grade either
 * pop in one by one with an overshoot tween or appear at full size, and in the static case the
 * remaining slots show their disabled counterparts. GradesDisabled is indexed the same way as
 * GradesIcons.
 */
using Garvotor.Tweening;
using Garvotor.Utils.Assets;
using Game.Utils.Collections;
using UnityEngine;

namespace Game.UI
{
	public class GradeViewController : MonoBehaviour
	{
		private const float DELAY_PER_GRADE = 0.5f;

		public GameObject[] GradesIcons;
		public GameObject[] GradesDisabled;

		public void SetGrade(int grade, bool anim = true)
		{
			gameObject.SetActive(true);
			Debug.LogFormat("Show {0} stars", grade);
			ShowGrade(grade, anim);
		}

		protected virtual void ShowGrade(int grade, bool anim)
		{
			for (var i = 0; i < GradesIcons.Length; i++)
			{
				GradesIcons[i].transform.localScale = Vector3.zero;
				if (i < grade)
				{
					if (anim)
					{
						// Delays grow by half a second per icon: 0.5, 1.0 and 1.5 seconds for
						// grade 3.
						EnableGradeIcon(GradesIcons[i], 0.5f + i * 0.5f);
					}
					else
					{
						GradesDisabled[i].SetActive(false);
						GradesIcons[i].transform.localScale = Vector3.one;
					}
	
				}
				else if (!anim)
				{
					GradesDisabled[i].SetActive(true);
					GradesDisabled[i].transform.localScale = Vector3.one;
				}
			}
		}

		private void EnableGradeIcon(GameObject gradeGO, float delay)
		{
			gradeGO.transform.localScale = Vector3.zero;
			TweenScale.Begin(gradeGO, 0.8f, Vector3.one * 1f).SetDelay(delay).SetPlayMethod(Tweener.Method.Overshoot);
		}

		/// <summary>
		/// Hide zeroes both sets, so a later animated ShowGrade starts from nothing.
		/// </summary>
		public void Hide()
		{
			gameObject.SetActive(false);
			GradesIcons.ForEach(go => go.transform.localScale = Vector3.zero);
			GradesDisabled.ForEach(go => go.transform.localScale = Vector3.zero);
		}
	}
}
