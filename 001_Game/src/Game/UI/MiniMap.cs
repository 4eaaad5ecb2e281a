/*
 * Platform picker that hides itself for a single-platform layout. Otherwise it shows one toggle
 * per existing platform and, on selection, asks the constructor's usher to center on that
 * platform.
 */
using Game.Facades;
using Game.Logic.Gameplay.Constructor;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
	public class MiniMap : MonoBehaviour
    {
        Toggle plat00Tgl;
        Toggle plat01Tgl;
        Toggle plat10Tgl;
        Toggle plat11Tgl;

        IModelsUsher Usher
        {
            get { return AbstractFacade<GameplayFacade>.Instance.GetConstructor().UsherStrategy; }
        }

        private void Awake()
        {
			int numPl_W = Usher.NumWidthPlatforms;
			int numPl_D = Usher.NumDepthPlatforms;

			if (numPl_D == 1 && numPl_W == 1 )
            {
                this.gameObject.SetActive(false);
                return;
			}

			plat00Tgl = this.transform.Find("plat0").GetComponent<Toggle>();
			plat01Tgl = this.transform.Find("plat1").GetComponent<Toggle>();
			plat10Tgl = this.transform.Find("plat2").GetComponent<Toggle>();
			plat11Tgl = this.transform.Find("plat3").GetComponent<Toggle>();

			// plat2 needs more than one platform in width, plat1 more than one in depth, and plat3
			// both; plat0 always stays.
			plat10Tgl.gameObject.SetActive((numPl_W > 1));
			plat01Tgl.gameObject.SetActive((numPl_D > 1));
			plat11Tgl.gameObject.SetActive((numPl_W > 1 && numPl_D > 1));
		}

        public void OnPlatformSelected()
        {
            // The first toggle that is on wins, checked in the order plat0, plat1, plat2, plat3.
            if (plat00Tgl.isOn)  Usher.CenterAtPlatform("00", 0, 0);
            else if (plat01Tgl.isOn) Usher.CenterAtPlatform("01", 1, 0);
			else if (plat10Tgl.isOn) Usher.CenterAtPlatform("10", 0, 1);
            else if (plat11Tgl.isOn) Usher.CenterAtPlatform("11", 1, 1);
            else UnityEngine.Debug.LogError("WAT");
		}
	}
}
