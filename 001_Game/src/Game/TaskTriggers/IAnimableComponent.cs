/*
 * An object the tutorial can point at by id: it plays its tweens and animations and can be tapped
 * for the player.
 */
using System;
using UnityEngine;

namespace Game.TaskTriggers
{
    public interface IAnimableComponent
    {
        string ComponentId { get; }

        GameObject GetGameObject();

        void RunTweens(bool forward = true, Action onComplete = null);

        void StopTweens();

        void DoAnimation(string animId);

        void OnTap();
    }
}
