/*
 * The spinning game-mode icon of the game-mode selector popup: plays its entry and "selected"
 * animations and shows the icon of a game mode by name, loaded from
 * Textures/GameModes/<mode> and kept once loaded.
 */
using System.Collections.Generic;
using Garvotor.Utils.Assets;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI.Popups.Gameplay
{
    public class GameModeIconView : MonoBehaviour
    {
        private const string IconsPath = "Textures/GameModes/";
        private const string InAnimation = "In";
        private const string SelectedAnimation = "Selected";

        public Animator Animator;

        public Image Icon;

        private readonly Dictionary<string, Sprite> _icons = new Dictionary<string, Sprite>();

        public void PlayIn()
        {
            Play(InAnimation);
        }

        public void PlaySelected()
        {
            Play(SelectedAnimation);
        }

        public void ShowIcon(string gameModeName)
        {
            Sprite icon;
            if (!_icons.TryGetValue(gameModeName, out icon))
            {
                icon = AssetsManager.Load<Sprite>(IconsPath + gameModeName);
                _icons[gameModeName] = icon;
            }

            if (Icon != null)
            {
                Icon.sprite = icon;
            }
        }

        private void Play(string animation)
        {
            if (Animator != null)
            {
                Animator.Play(animation);
            }
        }
    }
}
