/*
 * Tooltip popup placed over a world object to offer an unlock purchase: it shows the hard-currency
 * cost and spot count through template labels and closes with ACTION on buy, CANCEL on the Android
 * back key, and a plain Close when its own blocker is clicked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Garvotor.UI;
using Garvotor.Localization;
using Garvotor.Utils;
using Game.Metrics;
using Game.Trades;

namespace Game.UI.Popups.BasePopup
{
	public class UnlockPatchTooltip : UIPopup
	{
	    public const string POPUP_NAME = "PopupToolTipUnlock";
	    private const string OpenAnimationTrigger = "Open";
	    private const string CloseAnimationTrigger = "Close";
        public Button BuyButton;
        public Button Blocker;
	    public Animator PopupAnimator;

        private Camera _cam;
        /// <summary>
        /// The base blocker is off; the Blocker button catches outside clicks instead.
        /// </summary>
        public override bool UseBlocker => false;
	    private Transform _target;

	    protected override void OnPopupInit( UIPopupParameters parameters )
	    {
	        base.OnPopupInit( parameters );
	        _cam = Camera.main;
            BuyButton.onClick.AddListener( OnBuy );
            Blocker.onClick.AddListener( OnBlockerClicked );

	        // The cast requires UnlockPatchTooltipParameters. The position is set once here and
	        // not tracked afterwards.
	        var popupParams = (UnlockPatchTooltipParameters) parameters;
            _target = popupParams.Target;
	        PopupAnimator.SetTrigger(OpenAnimationTrigger);
	        UpdatePosition();
	        SetCostTexts( popupParams );
	    }

	    private void UpdatePosition()
	    {
	        // Anchors the tooltip one world unit above the target, projected to screen space
	        // through the main camera, keeping its own z.
	        var pos = _cam.WorldToScreenPoint( _target.position + Vector3.up);
	        pos.z = transform.position.z;
	        transform.position = pos;
	    }

	    private void SetCostTexts(UnlockPatchTooltipParameters popupsParams)
	    {
	        var hcAmount = CostHelper.GetHcAmount( popupsParams.Cost );
	        var spotsQuantity = popupsParams.SpotsQuantity;
	        LocalizationHelper.RefreshTemplateLabels(gameObject, new Dictionary<string, object>
	        {
	            { "quantity", hcAmount },
	            { "spotsQuantity", spotsQuantity },
	        } );
	    }

	    private void OnBuy()
	    {
	        ClosePopup( UIPopupResult.ACTION );
        }

	    private void OnBlockerClicked()
	    {
	        Close();
	    }
	    
	    public override void OnAndroidBackKey()
	    {
	        ClosePopup( UIPopupResult.CANCEL );
	    }

	    protected override void OnClosing()
	    {
	        base.OnClosing();
	        PopupAnimator.SetTrigger(CloseAnimationTrigger);
        }
	}
}
