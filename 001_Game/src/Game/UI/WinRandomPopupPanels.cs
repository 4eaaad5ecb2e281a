/*
 * Rating step of the win popup for a random model. The rating panel starts visible. Any of like,
 * dislike or continue records the choice with a rate command and an analytics event, marks the
 * model as rated and swaps to the actions panel. Continue counts as a skip.
 */
using Garvotor.Game.Popup;
using Garvotor.Utils;
using Game.Api.Models;
using Game.Facades;
using Game.GameData;
using Game.Logic.Gameplay.Goals;
using Game.Metrics;
using Game.Serializer;
using Game.Utils;
using Game.Inputs;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace Game.UI
{
	public class WinRandomPopupPanels : MonoBehaviour
	{
		public WinRandomPopupData WinRandomPopupData;
	    public GameObject RateModelPanel;
	    public GameObject ActionsPanel;
	    public Button LikeBtn;
	    public Button DislikeBtn;
	    public Button ContinueBtn;
		public Animator ActionButtonsAnimator;
		
		public bool Rated { get; private set; }
	    
	    private MapFacade MapFacade => MapFacade.Instance;
	    
		private void Awake()
		{
		    //To set always active the panels on edit we do the opposite
		    SetPanelsEnabled(true);
		    LikeBtn.onClick.AddListener(OnLikeModel);
		    DislikeBtn.onClick.AddListener(OnDislikeModel);
		    ContinueBtn.onClick.AddListener(OnContinueToNextPanel);
		}

	    private void OnLikeModel()
		{
			SendEvents(Valuation.Like);
		    SetPanelsEnabled(false);
	    }
	
	    private void OnDislikeModel()
	    {
			SendEvents(Valuation.Dislike);
		    SetPanelsEnabled(false);
	    }
	
	    private void OnContinueToNextPanel()
	    {
			SendEvents(Valuation.Skip);
		    SetPanelsEnabled(false);
	    }

		/// <summary>
		/// Calling this from outside sends the same Skip valuation as pressing the continue button.
		/// </summary>
		public void Continue()
	    {
		    OnContinueToNextPanel();
	    }
		
		private void SendEvents(Valuation valuation)
		{
			// Rated becomes true for a skip as well, not just for a like or dislike.
			Rated = true;
			string bpId = WinRandomPopupData.GetBlueprintId();
			int currentIsland = MapFacade.GetMaxIslandReached();
			int amountOfTimeActions = GameplayFacade.Instance.GetGameplayData().TimeExtensionsCount;
			GameInstances.commandsManager.RateModel(bpId, valuation, null, null);
			// The valuation name is lowercased for analytics, so Valuation.Like is sent as "like".
			// The event also carries the blueprint id, the highest island reached and the
			// gameplay's time extension count.
			MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_MODEL_LIKENESS, MetricsDataGenerator.DataForRateRandomModel(valuation.ToString().ToLower(),bpId, currentIsland,amountOfTimeActions));
		}

	    private void SetPanelsEnabled(bool enable)
	    {
		    RateModelPanel.SetActive(enable);
		    ActionsPanel.SetActive(!enable);
			// The button animation trigger fires on every switch, including the first one in
			// Awake.
			ActionButtonsAnimator.SetTrigger("AnimateButtons");
	    }
	}
}
