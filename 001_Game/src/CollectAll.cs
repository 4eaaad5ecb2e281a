/*
 * Drives the collect-all button for base spots. Each frame, Update counts ready spots that carry a
 * soft or hard currency reward and switches the button on or off with animator triggers;
 * _buttonEnabled makes each transition fire once. While the button is on, animation events from
 * the looping clips alternate between cube and gem loops according to which reward kinds are
 * ready. A click on the enabled button asks the commands manager to collect every spot, then plays
 * an effect chosen from the last counts and sends an analytics event with the summed rewards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Utils;
using Game.Api;
using Game.Data.Player.Base;
using Game.Facades;
using Game.Metrics;
using Game.Metrics.EventsData;
using Game.Trades;
using Game.Utils;
using Game.Utils.Infrastructure;
using UnityEngine;
using UnityEngine.UI;
using Garvotor.Tasks;
using Garvotor.Tasks.Infraestructure;

public class CollectAll : MonoBehaviour
{
    private const int MinimunReadySpots = 1;
    public Button CollectAllButton;
    public Animator Animator;

    private int _softRewardSpots;
    private int _hardRewardSpots;

    private bool _buttonEnabled;

    /// <summary>
    /// Set by Configure. UpdateActive calls it, so Configure must come first.
    /// </summary>
    private Func<bool> _isInBaseScreen;


    private void Awake()
    {
        AbstractFacade<BaseFacade>.Instance.ResetCollectedSpots();
        CollectAllButton.onClick.AddListener(OnCollectAllClicked);
        Animator.GetComponent<AnimationEventListener>().AddAction("OnFinishCubes", OnFinishCubes);
        Animator.GetComponent<AnimationEventListener>().AddAction("OnFinishGems", OnFinishGems);
    }
    
    public void Configure(Func<bool> isInBaseScreen)
    {
        _isInBaseScreen = isInBaseScreen;
    }

    public void UpdateActive()
    {
        gameObject.SetActive(_isInBaseScreen() && AbstractFacade<PlayerFacade>.Instance.HasCompletedTutorial());
    }

    private void Update()
    {
        // A ready spot whose reward has both currencies counts in both totals, so ReadySpotsCount
        // can exceed the number of ready spots; one with neither counts in none.
        var readySpots = AbstractFacade<BaseFacade>.Instance.GetSpots().Where(spot => spot.IsReady).ToList();
        _softRewardSpots = readySpots.Count(spot => RewardHelper.GetScAmount(spot.Performance.Reward) > 0);
        _hardRewardSpots = readySpots.Count(spot => RewardHelper.GetHcAmount(spot.Performance.Reward) > 0);

        // The two conditions exclude each other: enabling needs the flag off and disabling needs
        // it on, so at most one runs per frame.
        if (CanEnableButton())
        {
            Enable();
        }
        if (CanDisableButton())
        {
            Disable();
        }
    }

    private bool CanEnableButton()
    {
        return HasMinimunSpots() && !IsCollectingAnySpot() && !_buttonEnabled;
    }

    private bool IsCollectingAnySpot()
    {
        return AbstractFacade<BaseFacade>.Instance.CollectingSpotsCount > 0;
    }

    void Enable()
    {
        _buttonEnabled = true;
        Animator.SetTrigger("ShowText");
        // Starts with the cube loop when any ready spot pays soft currency, otherwise with the gem
        // loop.
        if (_softRewardSpots > 0)
        {
            AnimateWithCube();
        }
        else
        {
            AnimateWithGems();
        }
    }

    private bool CanDisableButton()
    {
        return (ReadySpotsCount() < MinimunReadySpots || IsCollectingAnySpot()) && _buttonEnabled;
    }

    void Disable()
    {
        _buttonEnabled = false;
        Animator.SetTrigger("HideText");
        Animator.Play("CollectAllOff", 0);
    }

    private int ReadySpotsCount()
    {
        return _softRewardSpots + _hardRewardSpots;
    }

    private bool HasMinimunSpots()
    {
        return ReadySpotsCount() >= MinimunReadySpots;
    }

    /// <summary>
    /// Called at the end of the gem loop. It switches to cubes if soft rewards are ready, otherwise
    /// it repeats gems, so with both kinds ready the two loops alternate.
    /// </summary>
    private void OnFinishGems()
    {
        if (_buttonEnabled)
        {
            if (_softRewardSpots > 0)
            {
                AnimateWithCube();
            }
            else
            {
                AnimateWithGems();
            }
        }
    }

    /// <summary>
    /// Mirrors OnFinishGems, and like it does nothing once the button is disabled.
    /// </summary>
    private void OnFinishCubes()
    {
        if (_buttonEnabled)
        {
            if (_hardRewardSpots > 0)
            {
                AnimateWithGems();
            }
            else
            {
                AnimateWithCube();
            }
        }
    }

    private void AnimateWithGems()
    {
        Animator.Play("CollectAllOnGemsLoop", 0);
    }

    private void AnimateWithCube()
    {
        Animator.Play("CollectAllOnCubesLoop", 0);
    }

    void OnCollectAllClicked()
    {
        // Clicks while the button is disabled are ignored.
        if (!_buttonEnabled)
        {
            return;
        }

        GameInstances.commandsManager.CollectAllSpots(
            new SystemClock(),
            AnimateOnCollected,
            TrackCollectAll
        );
    }

    private void TrackCollectAll(List<Reward> rewards)
    {
        var softCurrency = 0;
        var hardCurrency = 0;

        rewards.ForEach(r =>
        {
            // This is an exact type check: any reward that is not exactly ScReward is cast and
            // summed as HcReward.
            if (r.GetType() == typeof(ScReward))
            {
                softCurrency += ((ScReward)r).Amount;
            }
            else
            {
                hardCurrency += ((HcReward)r).Amount;
            }
        });

        MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(
            MetricEvents.EVENT_BB_ALL_SPOTS_COLLECTED, 
            MetricsDataGenerator.DataForAllSpotsCollected(softCurrency, hardCurrency, rewards.Count)
        );
    }

    void AnimateOnCollected(Validation validation)
    {
        if (!validation.Success)
        {
            return;
        }

        TaskConfiguredManager.Instance.Execute("CollectAllFx",
            new ComposedTaskParameters<GameObject, string>(gameObject, GetAnimationName()));
    }

    /// <summary>
    /// Uses the counts from the latest Update: both kinds give the combined clip, soft only gives
    /// cubes, and anything else gives gems.
    /// </summary>
    string GetAnimationName()
    {
        if (_softRewardSpots > 0)
        {
            if (_hardRewardSpots > 0)
            {
                return "CollectAllBoth";
            }
            return "CollectAllCubes";
        }
        return "CollectAllGems";        
    }

}
