/*
 * Drives the stage's Animator through its named states and adds the matching sound, camera shake,
 * particle effect and grade display for each stage event. Initialize must run first: it caches the
 * Animator from the same GameObject and hides the grade view, and every Stage* method then plays
 * one state. Completion plays right away, but the grade appears 1.5 seconds later through a
 * coroutine. StageCompletedIdle sets the grade at once with false where StageCompleted passes
 * true.
 */
using UnityEngine;
using System.Collections;
using Game.Tasks;
using Garvotor.Tasks;
using Garvotor.Utils.Assets;
using Garvotor.UI;
using Garvotor.Sound;
using Garvotor.Utils;
using Game.UI;

namespace Game.Logic.Gameplay.Menu
{
    public class StageControllerAnimation : MonoBehaviour
    {
        private const string STAGES_UNLOCKED = "StagesUnlocked";
        private const string STAGES_LOCKED = "StagesLocked";
        private const string STAGES_BUY = "StagesBuy";
        private const string STAGES_BOUGHT = "StagesBought";
        private const string STAGES_BUILD = "StagesBuild";
        private const string STAGES_COMPLETED = "StagesCompleted";
        private const string STAGES_COMPLETED_IDLE = "StagesCompletedIdle";

        private const string COMPLETE_STAGE_SOUND = "Place_model";

	    private const string STAGES_UNLOCKED_SOUND = "New_spot_SFX";

        private Animator animator;
        private GradeViewController _gradeViewController;

        /// <summary>
        /// The grade view may be null here, but StageCompleted and StageCompletedIdle call it
        /// without a check, so completed stages need one passed in.
        /// </summary>
        public void Initialize(GradeViewController gradeViewController)
        {
            _gradeViewController = gradeViewController;
            if (_gradeViewController != null)
            {
                _gradeViewController.Hide();
            }
            // Every Stage* method uses this field, so calling any of them before Initialize
            // throws.
            this.animator = this.GetComponent<Animator>();
        }

        public void StageLocked()
        {
            this.animator.Play(STAGES_LOCKED);
        }

        public void StageUnlocked()
        {
		    this.animator.Play(STAGES_UNLOCKED);
		    PlaySound(STAGES_UNLOCKED_SOUND);
        }

        public void StageActivated()
        {
            this.animator.Play(STAGES_BUILD);
				SpawnFX("FXRayBase");
        }

        public void StageBuy()
        {
			this.animator.Play(STAGES_BUY);
				SpawnFX("FXRayBase");
        }

        public void StageBought()
        {
            this.animator.Play(STAGES_BOUGHT);
        }

        public void StageCompleted(int grade)
        {
	        // The shake runs as a configured task with 0.8 as its only variable, before the
	        // animation and sound start in the same frame.
	        TaskConfiguredManager.Instance.Execute("ShakeCamera", new VariablesBag<float>(0.8f));
            this.animator.Play(STAGES_COMPLETED);
            PlaySound(COMPLETE_STAGE_SOUND);
            // The grade is shown only after the 1.5 second wait, so it comes in after the
            // completion animation has started.
            StartCoroutine(WaitAndShowGrade(1.5f, grade));
        }

        private IEnumerator WaitAndShowGrade(float duration, int grade)
        {
            yield return new WaitForSeconds(duration);
            _gradeViewController.SetGrade(grade, true);
        }

        /// <summary>
        /// Shows the finished state with no delay, shake or sound, for a stage that was already
        /// complete when the view was built.
        /// </summary>
        public void StageCompletedIdle(int grade)
        {
            this.animator.Play(STAGES_COMPLETED_IDLE);
            _gradeViewController.SetGrade(grade, false);
        }
			
		/// <summary>
		/// The prefab is placed with its own position and rotation, then parented with
		/// worldPositionStays false. Its stored transform therefore becomes a local offset from
		/// this stage.
		/// </summary>
		private void SpawnFX(string prefabName)
		{
			string fxPrefabPath = "Particles/Map/" + prefabName;
			GameObject pfb = AssetsManager.LoadPrefab (fxPrefabPath);
			GameObject instance = Instantiate (pfb, pfb.transform.position, pfb.transform.rotation);
			instance.transform.SetParent (transform, false);
		}

        /// <summary>
        /// The clip is loaded by name from Resources under AudioClips/Fx and played as a UI sound
        /// at volume 1.
        /// </summary>
        private static void PlaySound(string buySpotSoundFxName)
        {
            MonoBehaviourSingleton<SoundManager>.Instance.PlayUISound(Resources.Load<AudioClip>("AudioClips/Fx/" + buySpotSoundFxName), 1f);
        }
    }
}
