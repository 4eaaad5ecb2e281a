/*
 * First UI screen. It looks up the UI manager's canvas and camera, and switches the canvas to
 * camera space to show the EterSplash. It plays the splash sound after a short delay. When the
 * splash ends, it tells the loading state and restores the overlay canvas.
 */
using Garvotor.Splash;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Logic;
using System.Collections;
using Garvotor.Sound;
using Game.Metrics;
using Game.Utils;
using UnityEngine;

public class GarvotorSplashScreen : UIScreen
{
    public const string SCREEN_NAME = "GarvotorSplashScreen";


    public GarvotorSplash EterSplash;

    private Camera _uiCamera;
    private Canvas _uiCanvas;

    protected override void OnInit(UIBaseParameters parameters)
    {
        // Both lookups go by child name: "Canvas" under the UI manager and "Camera" under the
        // canvas.
        _uiCanvas = MonoBehaviourSingleton<UIManager>.Instance.transform.Find("Canvas").transform.GetComponent<Canvas>();
        _uiCamera = _uiCanvas.transform.Find("Camera").GetComponent<Camera>();

        EterSplash.Initialize(OnPlaySplashSfx, OnSplashEnded);
        ShowGarvotorSplash();
    }

    private void ShowGarvotorSplash()
    {
        ShowGarvotorSplash(true);
    }

    public void ShowApplicationSplash()
    {
        GameLogic.Instance.GetGameStateLoading().OnEterSplashEnded();
        ShowGarvotorSplash(false);
    }

    private void ShowGarvotorSplash(bool show)
    {
        _uiCanvas.renderMode = show ? RenderMode.ScreenSpaceCamera : RenderMode.ScreenSpaceOverlay;
        // The splash is scaled by the inverse of the canvas scale, so a canvas scale of 0.01 gives
        // the splash a scale of 100.
        float scale = 1f / _uiCanvas.transform.localScale.x;
        EterSplash.transform.localScale = new Vector3(scale, scale, scale);

        _uiCamera.enabled = !show;
        
        if (show)
        {
            EterSplash.Show(show);
        }
    }

    private void OnPlaySplashSfx(AudioClip audioClip)
    {
        StartCoroutine(PlayFxWhenSoundManagerIsReady(audioClip));
    }

    private IEnumerator PlayFxWhenSoundManagerIsReady(AudioClip audioClip)
    {
        yield return new WaitForSeconds(0.3f);
        // Each manager is checked before use, so the sound or the analytics event is skipped if
        // its singleton does not exist yet.
        if (MonoBehaviourSingleton<SoundManager>.Instance)
        {
            MonoBehaviourSingleton<SoundManager>.Instance.PlayUISound(audioClip);
        }

        if (MonoBehaviourSingleton<AnalyticsManager>.Instance)
        {
            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_NAV_ETER_SPLASH);
        }
    }

    private void OnSplashEnded()
    {
        ShowApplicationSplash();
    }
}
