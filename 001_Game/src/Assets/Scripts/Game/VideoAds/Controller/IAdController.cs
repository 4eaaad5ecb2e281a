/*
 * Declares an ad player with an availability check and failure and finish callbacks.
 */
using System;
namespace Assets.Scripts.Game.VideoAds.Controller
{
    public interface IAdController
    {
        Boolean Available();
        void PlayAd (Action onFailed, Action onFinished, string placementName);
    }
}
