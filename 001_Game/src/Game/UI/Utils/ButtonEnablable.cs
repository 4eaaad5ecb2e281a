/*
 * Switches a button between its enabled and disabled looks by setting its interactability, border
 * sprite and background colour from one of two inspector-set ButttonState values.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI.Utils
{
    /// <summary>
    /// Serializable so the sprite and colour pair can be edited in the inspector.
    /// </summary>
    [Serializable]
    public class ButttonState
    {
        public Sprite Image;
        public Color Color;
    }

    public class ButtonEnablable : MonoBehaviour
    {
        public Button MyButton;
        public Image Border;
        public Image Background;
        public ButttonState BtnEnabled;
        public ButttonState BtnDisabled;

        public void SetEnabled(bool isBtnEnabled)
        {
            MyButton.interactable = isBtnEnabled;
            Border.sprite = isBtnEnabled ? BtnEnabled.Image : BtnDisabled.Image;
            Background.color = isBtnEnabled ? BtnEnabled.Color : BtnDisabled.Color;
        }
    }
}
