/*
 * Plays the registered shine animations one at a time in a random order, using every animation
 * once before any repeats, and shortens the gap as more animations are registered. Item views
 * register animations through AddAnimation. Enabling the object calls TabOpened, which picks the
 * gap and starts the loop after a half-second delay, or stops running loops when nothing is
 * registered.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.UI
{
    public class ExceptionalTabAnimation: MonoBehaviour
    {
        /// <summary>
        /// Gap in seconds by count: one animation waits 5, two wait 4, three wait 3, and four or
        /// more wait 2.
        /// </summary>
        private readonly float[] _deltaTimeBetweenAnimations = { 5, 4, 3, 2 };
        private List<Animation> _shineAnimations;

        private void Awake()
        {
            _shineAnimations = new List<Animation>();
        }

        private void OnEnable()
        {
            TabOpened();   
        }

        public void AddAnimation(Animation shineAnimation)
        {
            _shineAnimations.Add(shineAnimation);
        }

        public void TabOpened()
        {
            if (_shineAnimations.Count == 0)
            {
                StopAllCoroutines();
                return;
            }
            
            int deltaTimeIndex = (_shineAnimations.Count > 3) ? 3 : _shineAnimations.Count - 1;
            float timeBetweenAnimations = _deltaTimeBetweenAnimations[deltaTimeIndex];
            StartCoroutine(AnimateShines(timeBetweenAnimations));
        }

        private IEnumerator AnimateShines(float timeBetweenAnimations)
        {
            yield return new WaitForSeconds(0.5f);
            // Works as a bag of indices: each pick is removed, and once the bag is empty it is
            // rebuilt from the current count, so animations added later join on the next round.
            List<int> _animationIds = CreateAnimationShinesIds();
            while (true)
            {
                if (_animationIds.Count == 0)
                {
                    _animationIds = CreateAnimationShinesIds();
                }

                int randomAnimationToPlay = _animationIds[Random.Range(0, _animationIds.Count)];
                _animationIds.Remove(randomAnimationToPlay);
                _shineAnimations[randomAnimationToPlay].Play();
                yield return new WaitForSeconds(timeBetweenAnimations);
            }
        }

        private List<int> CreateAnimationShinesIds()
        {
            return Enumerable.Range(0, _shineAnimations.Count).ToList();
        }
    }
}
