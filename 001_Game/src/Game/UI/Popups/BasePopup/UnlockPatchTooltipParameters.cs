/*
 * Parameters for a tooltip over a Transform, showing a Cost and a spot count.
 */
using Game.Facades;
using Game.Trades;
using Game.UI.Popups.BasePopup;
using UnityEngine;
using Garvotor.UI;
using TMPro;

namespace Game.UI.Popups.BasePopup
{

	public class UnlockPatchTooltipParameters : UIPopupParameters
	{
		public Transform Target { get; set; }
		public Cost Cost { get; set; }
		public int SpotsQuantity { get; set; }
	}
}
