/*
 * The free-mode editor's brushes, chosen in the brush menu: Attach places a voxel on the tapped
 * face, Paint gives the tapped voxel the selected colour, Erase removes the tapped voxel.
 */
namespace Game.Logic.Gameplay.Constructor
{
    public enum BrushTypes
    {
        Attach,
        Paint,
        Erase
    }
}
