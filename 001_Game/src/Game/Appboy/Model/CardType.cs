/*
 * The layouts of a news feed card; the popup shows each card with the prefab "<type>Card".
 */
namespace Game.Appboy.Model
{
    public enum CardType
    {
        Banner,
        CaptionedImage,
        Classic,
        TextAnnouncement
    }
}
