/*
 * Shows the launch splash with a version label and an 11-unit progress bar that fills to follow
 * the game loader's progress. OnInit stops UI sounds, logs the navigation event and writes the
 * version. Start builds the bar units and plays the splash sound. Each frame, Update turns loader
 * progress into whole steps, and a single coroutine enables one unit every 0.1 seconds until no
 * steps are pending, so the bar trails the loader slightly.
 */
using System.Collections;
using Garvotor;
using Garvotor.Sound;
using Garvotor.UI;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using Game.Logic;
using Game.Metrics;
using Game.Sound;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Game.UI
{
    public class GameSplashScreen : UIScreen
    {
        public const string SCREEN_NAME = "GameSplashScreen";
        const int COUNT_BARS = 11;
        
        public Transform ProgressBar;
        public TextMeshProUGUI versionText;
        
        Image[] progressBarUnits;
        float difBetweenBars;
        int remainingSteps;
        float currentDif;
        int countBarsOn;

        protected override void OnInit(UIBaseParameters parameters)
        {
            MonoBehaviourSingleton<SoundManager>.Instance.StopAllUISounds();
            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_NAV_GAME_SPLASH);
            versionText.text = string.Format("v {0}", new VersionName().Get);
        }
        
        void Start()
        {
            // Each unit stands for 1/11 of the progress, about 0.0909.
            difBetweenBars = 1.0f / COUNT_BARS;
            InitializeBarUnits();
            MonoBehaviourSingleton<SoundManager>.Instance.PlayUISound(Resources.Load<AudioClip>(string.Format("{0}{1}", "AudioClips/Fx/", "Valdelin_splash")), 1.0f); 
        }

        private void InitializeBarUnits()
        {
            progressBarUnits = new Image[COUNT_BARS];
            for (int ind = 0; ind < COUNT_BARS; ind++)
            {
                progressBarUnits[ind] = Instantiate(AssetsManager.LoadPrefab("Prefabs/Screens/Loading/UnitBar"),
                    ProgressBar, false).GetComponent<Image>();
            }
        }

        void Update()
        {
            if (MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateLoading() != null && 
                MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateLoading().Loader != null)
            {
                // Adds one step for each threshold passed. At progress 0.25 the threshold climbs
                // 0, 0.0909, 0.1818, 0.2727, giving three steps.
                while (LoadingProgressValue() > currentDif)
                {
                    SumStep();
                }
            }
        }
        
        void SumStep()
        {
            currentDif += difBetweenBars;
            ++remainingSteps;
            // The coroutine starts only when the pending count rises from zero. While it runs,
            // further steps just lengthen its loop.
            if (remainingSteps == 1)
            {
               StartCoroutine(EnableBarUnits());
            }
        }
        
        private float LoadingProgressValue()
        {
            return MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateLoading().Loader.Progress;
        }
        
        private IEnumerator EnableBarUnits()
        {
            while (remainingSteps > 0)
            {
                yield return new WaitForSeconds(0.1f);
                remainingSteps--;
                progressBarUnits[countBarsOn].enabled = true;
                countBarsOn++;
            }            
        }
    }
}
