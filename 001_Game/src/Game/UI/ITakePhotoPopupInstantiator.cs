/*
 * A win popup that lets the player photograph the model just built (see TakePhotoComponent): it
 * steps aside while the photo popup is open and names the model's blueprint.
 */
namespace Game.UI
{
    public interface ITakePhotoPopupInstantiator
    {
        void InitializeTakePhoto();

        /// <summary>
        /// The photo popup opened: the popup hides itself and shows the built model.
        /// </summary>
        void TakePhotoPopupOpened();

        /// <summary>
        /// The photo popup closed: the popup shows itself again.
        /// </summary>
        void TakePhotoPopupClosed();

        string GetBlueprintId();
    }
}
