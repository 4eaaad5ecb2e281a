/*
 * Toggle entry in an edit-mode options menu. When its Toggle turns on, it reports itself to the
 * parent menu, shows its tooltip for two seconds and asks the menu for the scale animation that
 * matches its GameObject name.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Game.GameData;

namespace Game.UI.FreeMode
{
	public class EditionOption:MonoBehaviour
	{
		public EditionOptions ParentMenu;
		public GameObject InfoTooltip;
		private Toggle _toggle;

		public Game.Logic.Gameplay.Constructor.BrushTypes BrushType;

		public GameObject Paint;
		public GameObject Add;
		public GameObject Remove;

		void Awake()
		{
			_toggle = GetComponent<Toggle>();
			if (_toggle.isOn)
				ParentMenu.OnOptionSelected(this);
		}

		public void OnValueChanged(bool value)
		{
			// Only the on transition acts; turning the toggle off does nothing here.
			if (value)
			{
				ParentMenu.OnOptionSelected(this);
				ShowTooltip();
				// The comparison is case-sensitive, and names other than "Paint", "Add" or
				// "Remove" trigger no scale animation.
				if (string.Compare(this.gameObject.name, "Paint") == 0)
					ParentMenu.ChangeScaleButtonAnimPaint();
				else
				if (string.Compare(this.gameObject.name, "Add") == 0)
					ParentMenu.ChangeScaleButtonAnimAdd();
				else
				if (string.Compare(this.gameObject.name, "Remove") == 0)
					ParentMenu.ChangeScaleButtonAnimRemove();
			}
		}

		public void ShowTooltip()
		{
			InfoTooltip.SetActive(true);
			// Stopping coroutines first restarts the two-second timer when the tooltip is shown
			// again; it also stops any other coroutine on this component.
			StopAllCoroutines();
			StartCoroutine(WaitAndHideTooltip());
		}

		IEnumerator WaitAndHideTooltip()
		{
			yield return new WaitForSeconds(2);
			HideTooltip();
		}

		public void HideTooltip()
		{
			StopAllCoroutines();
			InfoTooltip.SetActive(false);
		}

		public void Select()
		{
			// Unity's Toggle raises onValueChanged only when isOn actually changes.
			_toggle.isOn = true;
		}
	}
}
