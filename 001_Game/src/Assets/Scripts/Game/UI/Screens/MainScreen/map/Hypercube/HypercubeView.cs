/*
 * Base view for a hypercube button: Start wires the button to the subclass's StartChallenge and
 * then calls the OnStart hook. The owner supplies the play action through SetPlayAction, and
 * subclasses invoke _playRandom when a challenge should start.
 */
using System;
using Game.Logic;
using Game.PlayerData;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Screens.MainScreen.map.Hypercube
{
    public abstract class HypercubeView : MonoBehaviour
    {
        public Button button;
        public PlayRandomAnimFromTimeToTime Animator;
        protected Action _playRandom;

        private void Start()
        {
            // The listener is added before OnStart, so subclass setup runs with the click already
            // wired.
            button.onClick.AddListener(OnHypercubeClicked);
            OnStart();
        }

        protected virtual void OnStart()
        {
        }

        public void SetPlayAction(Action playRandom)
        {
            _playRandom = playRandom;
        }

        public void CanInteract(bool canInteract)
        {
            button.interactable = canInteract;
        }
        
        private void OnHypercubeClicked()
        {
            StartChallenge();
        }

        public abstract void StartChallenge();
        
        public void ForceSpecialAnim()
        {
            Animator.ForceSpecialAnim();
        }
    }
}
