/*
 * Empty CameraController subclass, a distinct type ModelPreviewManager looks up to toggle.
 */
using Garvotor.Tweening;
using UnityEngine;

namespace Game.Logic.Gameplay.Constructor
{
    public class ModelPreviewCameraController : CameraController
    {

    }
}
