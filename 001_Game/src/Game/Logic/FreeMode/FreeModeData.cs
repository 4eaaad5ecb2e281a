/*
 * What the player did during one free-mode session, for the "finish free mode" metric: time spent,
 * voxels erased with the eraser brush or by holding, voxels repainted, bombs used, front-view
 * presses and whether the model was shared when saved.
 */
namespace Game.Logic.FreeMode
{
    public class FreeModeData
    {
        public float ElapsedTime { get; private set; }

        public int ToolErasedVoxels { get; private set; }

        public int HoldErasedVoxels { get; private set; }

        public int PaintedVoxels { get; private set; }

        public int BombsUsed { get; private set; }

        public int FrontViewCount { get; private set; }

        public bool Shared { get; private set; }

        public void AddElapsedTime(float seconds)
        {
            ElapsedTime += seconds;
        }

        public void IncrementToolErasedVoxels()
        {
            ToolErasedVoxels++;
        }

        public void IncrementHoldErasedVoxels()
        {
            HoldErasedVoxels++;
        }

        public void IncrementPaintedVoxels()
        {
            PaintedVoxels++;
        }

        public void IncrementBombsUsed()
        {
            BombsUsed++;
        }

        public void IncrementFrontViewClicks()
        {
            FrontViewCount++;
        }

        public void HasShared(bool shared)
        {
            Shared = shared;
        }
    }
}
