/*
 * Full-screen glitch interlude. Opening fades out the music over two seconds and loops a glitch
 * sound. Every frame, the screen keeps the main camera's glitch effect switched on. Closing stops
 * the loop and switches the effect off. MinTimeReady reports whether more than MIN_TIME seconds of
 * frames have passed since the screen awoke.
 */
using Garvotor.Sound;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Sound;
using Game.Utils;
using UnityEngine;

namespace Game.UI
{
    public class GlitchScreen2Parameters : UIBaseParameters
    {
    }

    public class GlitchScreen2 : UIScreen
    {
        public const string SCREEN_NAME = "GlitchScreen2";
        public static float MIN_TIME = 2.0f;
        
        private float _timeShowingScreen;
        private SoundChannel _glitchSound;
        
        protected override void OnAwake()
        {
            _timeShowingScreen = 0;
        }

        protected override void OnInit(UIBaseParameters parameters)
        {
            MonoBehaviourSingleton<MusicManager>.Instance.StopAllMusic(2f);
            _glitchSound = MonoBehaviourSingleton<SoundManager>.Instance.PlayLoopeableUISound(Resources.Load<AudioClip>(string.Format("{0}{1}", "AudioClips/Fx/", "Random_glitch")), 1.0f);
            
            base.OnInit(parameters);
        }
        
        void Update()
        {
            _timeShowingScreen += Time.deltaTime;
            if (Camera.main != null)
            {
                CameraGlitchController controller = Camera.main.GetComponent<CameraGlitchController>();
                // Runs each frame, so the effect is turned back on if something else disables it
                // while the screen is open.
                if (controller != null && !controller.GlitchEnabled)
                {
                    controller.EnableGlitch = true;
                }
            }
        }

        public bool MinTimeReady { get { return _timeShowingScreen > MIN_TIME; } }
        
        protected override void OnClosing()
        {
            if (_glitchSound != null)
            {
                _glitchSound.Stop();
                // Cleared so that a second close does not stop the channel again.
                _glitchSound = null;
            }
            
            if (Camera.main != null)
            {
                CameraGlitchController controller = Camera.main.GetComponent<CameraGlitchController>();
                if (controller != null)
                {
                    controller.EnableGlitch = false;
                }
            }
            base.OnClosing();
        }

    }
}
