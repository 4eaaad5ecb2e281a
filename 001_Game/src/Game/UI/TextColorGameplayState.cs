/*
 * The text colours of the gameplay HUD by play state, set on the HUD's view: while things go
 * right, when they go wrong (wrong voxel, time running out) and while the game is paused.
 */
using UnityEngine;

namespace Game.UI
{
    public class TextColorGameplayState : MonoBehaviour
    {
        public Color RightColor = Color.white;

        public Color WrongColor = Color.red;

        public Color PausedColor = Color.gray;
    }
}
