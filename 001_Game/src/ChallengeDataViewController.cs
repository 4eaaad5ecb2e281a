/*
 * Shows a finished challenge's grade and stats. Init sets the grade through the linked
 * GradeViewController and, when stats are given, fills the stats labels by passing named values to
 * the localization template refresh. InitPartial shows only the grade, plus a loading indicator,
 * until ShowStats or HideLoading is called.
 */
using System.Collections.Generic;
using Garvotor.Localization;
using Game.PlayerData;
using Game.UI;
using UnityEngine;

public class ChallengeDataViewController : MonoBehaviour
{
	public GradeViewController GradeViewController;
	public GameObject ChallengeDataContainer;
	public GameObject LoadingGO;

	/// <summary>
	/// Init hides the loading object, so this method re-shows it after calling Init.
	/// </summary>
	public void InitPartial(int grade, bool anim)
	{
		Init(null, grade, anim);
		ChallengeDataContainer.SetActive(false);
		LoadingGO.SetActive(true);
	}

	public void Init(StageStats stats, int grade, bool anim)
	{
		HideLoading();
		GradeViewController.SetGrade(grade, anim);

		if (stats != null)
		{
			ShowStats(stats);
		}
	}

	public void ShowStats(StageStats stats)
	{
		ChallengeDataContainer.SetActive(true);
		// Seconds 125 gives timeMin 2 and timeSec 5.
		var dict = new Dictionary<string, object>()
		{
			{ "voxels", stats.TotalVoxels },
			{ "combo", stats.MaxStreak },
			{ "errors", stats.Glitches },
			{ "missed", stats.Missed },
			{ "timeMin", System.Math.Truncate((float)(stats.Seconds / 60)) },
			{ "timeSec", stats.Seconds % 60 }
		};
	
		LocalizationHelper.RefreshTemplateLabels(gameObject, dict);
	}

	public void HideLoading()
	{
		LoadingGO.SetActive(false);
	}
}
