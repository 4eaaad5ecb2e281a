/*
 * Shows the free-mode button as active or idle depending on the freeMode feature flag. When the
 * feature is off at Awake, it listens for player level-ups, rechecks the flag each time, and
 * unsubscribes once it switches to the active animation.
 */
using Game.Facades;
using Game.PlayerData;
using Game.Utils;
using UnityEngine;

namespace Game.UI
{
    public class FreeModeButtonAnimation : MonoBehaviour
    {
        private Animator _animator;

        void Awake()
        {
            _animator = gameObject.GetComponent<Animator>();

            if (!FeatureService.Instance.IsFeatureEnable("freeMode"))
            {
                _animator.Play("FreeModeIconIdle");
                Player.Instance.OnLevelUp+= OnPlayerLevelUp;
            }

            else
            {
                _animator.Play("FreeModeActive");
            }
        }

        private void OnPlayerLevelUp()
        {

            if (FeatureService.Instance.IsFeatureEnable("freeMode"))
            {
                Player.Instance.OnLevelUp -= OnPlayerLevelUp;
                _animator = gameObject.GetComponent<Animator>();           
                _animator.Play("FreeModeActive");             
            }
        }

        private void OnDestroy()
        {
            // Removing a handler that was never added, or was already removed, has no effect on a
            // C# event.
            Player.Instance.OnLevelUp -= OnPlayerLevelUp;
        }


    }
}
