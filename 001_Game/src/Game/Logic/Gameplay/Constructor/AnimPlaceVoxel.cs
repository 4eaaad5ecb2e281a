/*
 * Plays a one-shot placement effect: the object is shown at unit scale and tweened up to 1.2 over
 * 0.3 seconds, then the stored callback runs and the object hides itself.
 */
using Garvotor.Tweening;
using System;
using UnityEngine;

namespace Game.Logic.Gameplay.Constructor
{
public class AnimPlaceVoxel : MonoBehaviour
{
    private Action onAnimInCompleted;

    public void Animate(Action _onAnimInCompleted)
    {
        this.onAnimInCompleted = _onAnimInCompleted;
        base.gameObject.SetActive(true);
        base.transform.localScale = Vector3.one;
        TweenScale.Begin(base.gameObject, 0.3f, new Vector3(1.2f, 1.2f, 1.2f)).SetOnFinished(new Action(this.FinishAnimation));
    }

    private void FinishAnimation()
    {
        this.onAnimInCompleted();
        base.gameObject.SetActive(false);
    }
}
}
