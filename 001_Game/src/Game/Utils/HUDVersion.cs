/*
 * Shows the version name and player segment as a green upper-right label, in debug builds only.
 */
using Game.Facades;
using Game.UI;
using UnityEngine;

namespace Game.Utils {
	public class HUDVersion : MonoBehaviour {
		private string vName;
		
		public void Awake() {
			UpdateValues();
			// A disabled component gets no OnGUI calls, so release builds draw nothing.
			if (!Debug.isDebugBuild) {
				enabled = false;
			}
		}

		public void UpdateValues() {
			vName =  string.Format("v {0} \n {1}", new Garvotor.VersionName().Get, PlayerFacade.Instance.GetSegment() );
		}

		public void OnGUI() {
			OnGUIUtils.DrawLabel(vName, Color.green, TextAnchor.UpperRight);
		}
	}
}
