using Game.UI;
using UnityEngine;

namespace Game.Utils {
	public class HudFPS : MonoBehaviour {
		public float updateInterval = 0.5f;

		float accum;
		int frames;
		float timeleft;
		string fpsText = string.Empty;
		
		Color textColor;

		public void Awake() {
			useGUILayout = false;
			timeleft = updateInterval;
			if (!Debug.isDebugBuild) {
				enabled = false;
			}
		}

		// Update is called once per frame
		public void Update() {
			timeleft -= Time.deltaTime;
			accum += Time.timeScale/Time.deltaTime;
			++frames;
			
			// Interval ended - update GUI text and start new interval
			if( timeleft <= 0.0 ) {
				// display two fractional digits (f2 format)
				var fps = accum/frames;
				var format = string.Format("{0:F2} FPS", fps);
				fpsText = format;
				
				if(fps < 10) {
					textColor = Color.red;
				}   else {
					if(fps < 30) {
						textColor = Color.yellow;
					} else  {
						textColor = Color.green;
					}
				}
				timeleft = updateInterval;
				accum = 0.0F;
				frames = 0;
			}
		}

		public void OnGUI() {
			OnGUIUtils.DrawLabel(fpsText, textColor, TextAnchor.UpperLeft);
		}
	}
}
