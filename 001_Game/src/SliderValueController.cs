using UnityEngine;
using UnityEngine.UI;

public class SliderValueController : MonoBehaviour {
	public Slider Slider;
	public Text Text;

	// Update is called once per frame
	void Update () {
		if (Slider != null && Text != null) {
			Text.text = Slider.value.ToString ();
		}
	}
}
