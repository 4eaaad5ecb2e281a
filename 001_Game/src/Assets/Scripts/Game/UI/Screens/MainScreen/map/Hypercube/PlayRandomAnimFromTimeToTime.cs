/*
 * Keeps the hypercube button alive: every few seconds (a random wait between MinWait and MaxWait)
 * its animator plays one of its idle animations, chosen at random; ForceSpecialAnim plays the special
 * one at once (a challenge just became available) and starts the wait again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game.UI.Screens.MainScreen.map.Hypercube
{
    public class PlayRandomAnimFromTimeToTime : MonoBehaviour
    {
        public Animator Animator;

        /// <summary>
        /// The animator triggers of the idle animations.
        /// </summary>
        public List<string> RandomTriggers = new List<string> { "Idle1", "Idle2" };

        public string SpecialTrigger = "Special";

        public float MinWait = 4f;
        public float MaxWait = 10f;

        private float _nextAnimTime;

        private void Awake()
        {
            if (Animator == null)
            {
                Animator = GetComponent<Animator>();
            }
        }

        private void OnEnable()
        {
            ScheduleNext();
        }

        private void Update()
        {
            if (Time.time < _nextAnimTime)
            {
                return;
            }

            if (Animator != null && RandomTriggers.Count > 0)
            {
                Animator.SetTrigger(RandomTriggers[Random.Range(0, RandomTriggers.Count)]);
            }

            ScheduleNext();
        }

        public void ForceSpecialAnim()
        {
            if (Animator != null && !string.IsNullOrEmpty(SpecialTrigger))
            {
                Animator.SetTrigger(SpecialTrigger);
            }

            ScheduleNext();
        }

        private void ScheduleNext()
        {
            _nextAnimTime = Time.time + Random.Range(MinWait, Mathf.Max(MinWait, MaxWait));
        }
    }
}
