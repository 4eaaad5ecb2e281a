/*
 * Model-wide work on the built voxels: finds the outer voxels (those that can be seen, so must be
 * built to finish the model) and the obligatory ones among them, orders the palette by the height
 * at which each colour first appears, and tints every voxel and node with one colour (rush mode)
 * or back to their own colours.
 */
using System.Collections.Generic;
using Game.GameData;
using Game.Utils;

namespace Game.Logic.Gameplay.Constructor
{
    public class VoxelModelService
    {
        private const int FacesCount = 6;

        private readonly MatrixHelper _matrixHelper = new MatrixHelper();

        /// <summary>
        /// Marks as outer every voxel on the ground layer or with a face not covered by another
        /// voxel of its platform, and returns the outer voxels that are not optional.
        /// </summary>
        public List<VoxelController> GetObligatoryVoxels(List<List<List<VoxelController>>> controllersMatrix)
        {
            var obligatoryVoxels = new List<VoxelController>();
            foreach (var controller in _matrixHelper.GetElements(controllersMatrix))
            {
                if (IsOuter(controller))
                {
                    controller.SetOuterVoxel();
                }

                if (controller.IsObligatoryVoxel())
                {
                    obligatoryVoxels.Add(controller);
                }
            }
            return obligatoryVoxels;
        }

        private static bool IsOuter(VoxelController controller)
        {
            var definition = controller.Definition;
            if (definition == null || (int)definition.Position.y == 0)
            {
                return true;
            }
            return controller.NeighborsDefinition == null || controller.NeighborsDefinition.Count < FacesCount;
        }

        /// <summary>
        /// The palette's colours in the order they are first needed building from the ground up
        /// (layer by layer); colours no voxel uses go last, in palette order.
        /// </summary>
        public List<string> GetColorOrderByAparition(List<List<List<VoxelDefinition>>> definitionsMatrix, BlueprintDefinition bpDef)
        {
            var order = new List<string>();
            for (int y = 0; y < bpDef.Height; y++)
            {
                foreach (var definition in _matrixHelper.GetElementsByY(definitionsMatrix, y))
                {
                    if (!order.Contains(definition.Color))
                    {
                        order.Add(definition.Color);
                    }
                }
            }

            if (bpDef.Palette != null)
            {
                foreach (var color in bpDef.Palette)
                {
                    if (!order.Contains(color))
                    {
                        order.Add(color);
                    }
                }
            }
            return order;
        }

        /// <summary>
        /// Gives every voxel back the colour it was built with, and every node the colour of the
        /// voxel it places.
        /// </summary>
        public void ResetVoxelsColor(List<List<List<VoxelController>>> controllersMatrix, List<FloorVoxelController> floorVoxels)
        {
            foreach (var controller in _matrixHelper.GetElements(controllersMatrix))
            {
                var color = controller.CurrentColor ?? controller.Definition.Color;
                controller.TintColor(color);
                controller.ResetNodesTint();
            }

            if (floorVoxels != null)
            {
                foreach (var floorVoxel in floorVoxels)
                {
                    floorVoxel.ResetNodeTint();
                }
            }
        }

        /// <summary>
        /// Tints every voxel, node and floor node with one colour.
        /// </summary>
        public void TintAllVoxels(string color, List<List<List<VoxelController>>> controllersMatrix, List<FloorVoxelController> floorVoxels)
        {
            foreach (var controller in _matrixHelper.GetElements(controllersMatrix))
            {
                controller.TintColor(color);
                controller.TintNodes(color);
            }

            if (floorVoxels != null)
            {
                foreach (var floorVoxel in floorVoxels)
                {
                    floorVoxel.TintNode(color);
                }
            }
        }
    }
}
