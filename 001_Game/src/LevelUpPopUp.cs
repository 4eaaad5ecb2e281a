/*
 * Shows a level-up popup whose "level" label is filled with the player's level. It closes when its
 * animation raises the "finish" event or when the Android back key is pressed.
 */
using Garvotor.Localization;
using Garvotor.UI;
using Game.Facades;
using Game.Metrics;
using Game.Utils;

public class LevelUpPopUp : UIPopup
{
    private const string POPUP_NAME = "LevelUpPopup";
    public AnimationEventListener AnimationEventListener;

    protected override void OnPopupInit(UIPopupParameters parameters)
    {
        LocalizationHelper.RefreshTemplateLabels(gameObject, "level", PlayerFacade.Instance.GetUserLevel());
        AnimationEventListener.AddAction("finish",Close);
    }
    public override void OnAndroidBackKey()
    {
        Close();
    }

} 
