/*
 * Splits a blueprint too large for one platform into a grid of platform tiles and shows them one
 * at a time. Initialize lays the tiles out 10 units apart, making the last tile 11 wide or deep
 * when that model dimension is odd. Each tile gets a platform instance, an outer and inner voxel
 * container and a Limit rectangle, all keyed by one two-digit id: width index, then depth index.
 * The Limits are then shifted to center the model in the grid, and they are used to count each
 * tile's voxels and to route positions to containers. CenterAtPlatform and ShowNextPlatform keep
 * one tile under the visible parent, move the rest under the invisible child, and slide the parent
 * so the chosen tile sits at its origin.
 */
using System.Collections.Generic;
using Game.GameData;
using UnityEngine;

namespace Game.Logic.Gameplay.Constructor
{
    public class BigModelsUsher : IGameplayModelsUsher
    {
        /// <summary>
        /// Tile edge lengths: each tile is 10 units, except that the last tile along an odd model
        /// dimension is 11.
        /// </summary>
        private const float EVEN_PLATFORM_SIZE = 10.0f;
        private const float ODD_PLATFORM_SIZE = 11.0f;

        private BlueprintDefinition bpDef;
        private Transform parent;
        private GameObject platform;
        /// <summary>
        /// Child named invisible under parent, looked up in Initialize; hidden tiles are reparented
        /// here, so parent must have it, as Transform.Find returns null otherwise.
        /// </summary>
        private Transform invisibleParent;
        /// <summary>
        /// These dictionaries are filled with the same tile ids in Initialize, e.g. "00", "01",
        /// "10", so an id in Limits is also a key in each of the others.
        /// </summary>
        private Dictionary<string, GameObject> Platforms;
        private Dictionary<string, Transform> VoxelsContainers;
        private Dictionary<string, Transform> InnerVoxelContainers;
        private Dictionary<string, int> TotalVoxels;
        private Dictionary<string, Limit> Limits;
        private string currentPlatformId;
        /// <summary>
        /// Tile ids in creation order, width index outer and depth index inner, e.g. 00, 01, 10, 11
        /// for a 2 by 2 grid; ShowNextPlatform walks this list.
        /// </summary>
        private List<string> platformsOrder;
        /// <summary>
        /// Floats because they come from Mathf.Ceil; the public properties truncate them to int.
        /// </summary>
        private float numWidthPlatforms;
        private float numDepthPlatforms;

        public string CurrentPlatformId()
        {
            return currentPlatformId;
        }

        public int CurrentPlatformTotalVoxels()
        {
            return this.TotalVoxels[currentPlatformId];
        }

        public int NumWidthPlatforms
        {
            get { return (int)numWidthPlatforms; }
        }
        public int NumDepthPlatforms
        {
            get { return (int)numDepthPlatforms; }
        }

        public void Initialize(BlueprintDefinition _bpDef, Transform _parent, string platformTextureName)
        {
            this.bpDef = _bpDef;
            this.parent = _parent;

            invisibleParent = parent.Find("invisible");

            bool isModelWidthEven = bpDef.Width % 2 == 0;
            bool isModelDepthEven = bpDef.Depth % 2 == 0;

            // Quatity of platforms
            numWidthPlatforms = Mathf.Ceil(bpDef.Width / EVEN_PLATFORM_SIZE);
            // Width 25 gives Ceil(2.5) = 3 tiles and Width 20 gives 2; the count ignores the
            // 11-unit last tile used for odd sizes.
            numDepthPlatforms = Mathf.Ceil(bpDef.Depth / EVEN_PLATFORM_SIZE);

            Platforms = new Dictionary<string, GameObject>();
            VoxelsContainers = new Dictionary<string, Transform>();
            InnerVoxelContainers = new Dictionary<string, Transform>();
            TotalVoxels = new Dictionary<string, int>();
            Limits = new Dictionary<string, Limit>();
            platformsOrder = new List<string>();

            string id = "00";

            for (int i = 1; i <= numWidthPlatforms; i++)
            {
                for (int j = 1; j <= numDepthPlatforms; j++)
                {
                    // Only the last tile in each direction can be 11; e.g. Width 25 gives widths
                    // 10, 10, 11 and raw x ranges 0 to 10, 10 to 20, 20 to 31 before SetLimits
                    // shifts them.
                    int w = (i == numWidthPlatforms && !isModelWidthEven) ? 11 : 10;
                    int d = (j == numDepthPlatforms && !isModelDepthEven) ? 11 : 10;
                    id = string.Format("{0}{1}", i - 1, j - 1);
                    // A tile 11 wide and 10 deep uses the plataforma10x11 prefab with no rotation;
                    // every other size uses plataforma{w}x{d} rotated 90 degrees about Y.
                    if (d == 10 && w == 11)
                    {
                        CreateVoxelContainer(id, (i - 1) * 10, (j - 1) * 10, ((i - 1) * 10) + 11, ((j - 1) * 10) + 10);
                        Platforms.Add(id, CreatePlatform(parent, "plataforma10x11", Resources.Load<Texture>(platformTextureName), 11, 10, i - 1, j - 1));
                    }
                    else
                    {
                        CreateVoxelContainer(id, (i - 1) * 10, (j - 1) * 10, ((i - 1) * 10) + w, ((j - 1) * 10) + d);
                        Platforms.Add(id, CreatePlatform(parent, string.Format("plataforma{0}x{1}", w, d), Resources.Load<Texture>(platformTextureName), w, d, i - 1, j - 1, 90));
                    }
                    platformsOrder.Add(id);
                }
            }

            // Must run before CountTotalVoxels and before any position lookup, since those depend
            // on the shifted limits.
            SetLimits(isModelWidthEven, isModelDepthEven);

            CenterAtPlatform("00", 0, 0);

            foreach (var platId in platformsOrder)
            {
                CountTotalVoxels(platId, bpDef);
            }
        }

        /// <summary>
        /// Centers the model in the whole grid by moving every Limit back by half the unused span.
        /// With Width 25 the grid spans 3 * 10 + 1 = 31, so offsetX = (31 - 25) / 2 = 3 and the x
        /// ranges become -3 to 7, 7 to 17 and 17 to 28; integer division drops an odd remainder.
        /// The edits persist because Limit is a class, so l is the stored object.
        /// </summary>
        private void SetLimits(bool isWidthEven, bool isDepthEven)
        {
            int w = (int)numWidthPlatforms * 10 + (!isWidthEven ? 1 : 0);
            int d = (int)numDepthPlatforms * 10 + (!isDepthEven ? 1 : 0);

            int offsetX = (w - bpDef.Width) / 2;
            int offsetZ = (d - bpDef.Depth) / 2;

            foreach (string p in Limits.Keys)
            {
                Limit l = Limits[p];
                l.FromX -= offsetX;
                l.ToX -= offsetX;
                l.FromZ -= offsetZ;
                l.ToZ -= offsetZ;
            }
        }

        /// <summary>
        /// Counts blueprint voxels whose position lies inside the tile's shifted Limit; in the
        /// Width 25 example, model x 0 to 6 fall in the first tile.
        /// </summary>
        private void CountTotalVoxels(string platformId, BlueprintDefinition bpDef)
        {
            int count = 0;
            foreach (var pos in bpDef.VoxelsDef)
            {
                if (Limits[platformId].IsInside(pos.Position))
                {
                    count++;
                }
            }
            this.TotalVoxels[platformId] = count;
        }

        /// <summary>
        /// False only when the current tile is the last in platformsOrder; ShowNextPlatform then
        /// wraps to the first.
        /// </summary>
        public bool HasNextPlatform()
        {
            return platformsOrder.IndexOf(currentPlatformId) < platformsOrder.Count - 1;
        }

        /// <summary>
        /// The next id's second digit (depth index) is passed as x and its first (width index) as
        /// z, matching how CenterAtPlatform uses them; e.g. "21" gives x = 1, z = 2.
        /// </summary>
        public void ShowNextPlatform()
        {
            string nextPlatformId;
            if (HasNextPlatform())
            {
                nextPlatformId = platformsOrder[platformsOrder.IndexOf(currentPlatformId) + 1];
            }
            else
            {
                nextPlatformId = platformsOrder[0];
            }
            Debug.LogFormat("Show next platform: current {0} - next {1}", currentPlatformId, nextPlatformId);
            // I need the 2-dimension platform coordinates to center
            CenterAtPlatform(nextPlatformId, int.Parse(nextPlatformId[1].ToString()), int.Parse(nextPlatformId[0].ToString()));
        }

        /// <summary>
        /// Instantiates the named prefab under parent keeping its local transform, places it by
        /// grid index and textures its model child. An even edge steps by its full length and an
        /// odd one by length minus 0.5, so row 2 of 11-wide tiles sits at x = 21 and row 1 of
        /// 10-wide tiles at x = 10. Reading .material gives this renderer its own material
        /// instance, so other platforms keep their texture.
        /// </summary>
        private GameObject CreatePlatform(Transform parent, string name, Texture texture, int w, int d, int row, int col, int rot = 0)
        {
            platform = UnityEngine.Object.Instantiate(Garvotor.Utils.Assets.AssetsManager.LoadPrefab(string.Format("Prefabs/{0}", name)));
            platform.transform.SetParent(parent, false);

            // In platforms of even size the position is row * w, in odd is row * (w - 0.5)
            float x = row * (w % 2 == 0 ? w : w - 0.5f);
            float z = col * (d % 2 == 0 ? d : d - 0.5f);
            Vector3 newPosition = new Vector3(x, platform.transform.localPosition.y, z);
            platform.transform.localPosition = newPosition;
            platform.transform.Rotate(0, rot, 0);
            platform.name = string.Format("plat{0}{1}_{2}", row, col, platform.name);

            platform.transform.Find("model").GetComponent<MeshRenderer>().material.SetTexture(
                "_MainTex", texture);
            return platform;
        }

        /// <summary>
        /// Creates an empty outer container under parent with an inner child and records the tile's
        /// unshifted Limit for SetLimits to offset later. Every outer container gets the same local
        /// position, so tiles differ only in which one is shown.
        /// </summary>
        private void CreateVoxelContainer(string name, int fromX, int fromZ, int toX, int toZ)
        {
            Transform voxelsContainer = new GameObject().transform;
            voxelsContainer.name = string.Format("VoxelsContainer_{0}", name);
            voxelsContainer.parent = parent;

            Transform innerVoxelsContainer = new GameObject().transform;

            innerVoxelsContainer.name = string.Format("InnerVoxelsContainer_{0}", name);
            innerVoxelsContainer.parent = voxelsContainer.transform;

            voxelsContainer.localPosition = VoxelContainerPosition;
            VoxelsContainers.Add(name, voxelsContainer);
            InnerVoxelContainers.Add(name, innerVoxelsContainer);

            Limits.Add(name, new Limit(fromX, fromZ, toX, toZ));
        }

        /// <summary>
        /// Returns the outer container of the first tile whose Limit holds the position, or tile
        /// 00's when none does, e.g. outside the grid.
        /// </summary>
        public Transform GetVoxelsContainer(Vector3 position)
        {
            foreach (string key in Limits.Keys)
            {
                if (Limits[key].IsInside(position))
                {
                    return VoxelsContainers[key];
                }
            }
            return VoxelsContainers["00"];
        }

        /// <summary>
        /// True when the position's x or z equals the first or last voxel line of any tile, since
        /// Limit.IsBoundary tests coordinates one at a time rather than checking the position is
        /// inside that tile.
        /// </summary>
        public bool IsBoundaryPosition(Vector3 position)
        {
            foreach (string key in Limits.Keys)
            {
                if (Limits[key].IsBoundary(position))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Unlike the container lookups, a position in no tile yields "default" rather than "00".
        /// </summary>
        public string GetPlatformId(Vector3 position)
        {
            foreach (string key in Limits.Keys)
            {
                if (Limits[key].IsInside(position))
                {
                    return key;
                }
            }

            return "default";
        }

        public Transform GetInnerVoxelContainer(Vector3 position)
        {
            foreach (string key in Limits.Keys)
            {
                if (Limits[key].IsInside(position))
                {
                    return this.InnerVoxelContainers[key];
                }
            }
            return this.InnerVoxelContainers["00"];
        }

        /// <summary>
        /// Local offset shared by all voxel containers, needing numWidthPlatforms and
        /// numDepthPlatforms already set. Width 25: (3 - 1) * 11 / 2 = 11, plus
        /// PositionByVoxelCount(25) = -12.5, plus 0.5 for odd width gives x = -1. Width 20: (2 - 1)
        /// * 10 / 2 = 5, plus -9.5 gives x = -4.5.
        /// </summary>
        private Vector3 VoxelContainerPosition
        {
            get
            {
                float x = (numWidthPlatforms - 1) * (bpDef.Width % 2 == 0 ? EVEN_PLATFORM_SIZE : ODD_PLATFORM_SIZE) / 2;
                float z = (numDepthPlatforms - 1) * (bpDef.Depth % 2 == 0 ? EVEN_PLATFORM_SIZE : ODD_PLATFORM_SIZE) / 2;
                Vector3 position = new Vector3(x + PositionByVoxelCount(bpDef.Width), 0, z + PositionByVoxelCount(bpDef.Depth));

                if (bpDef.Width % 2 != 0)
                    position.x += 0.5f;
                if (bpDef.Depth % 2 != 0)
                    position.z += 0.5f;

                return position;
            }
        }

        /// <summary>
        /// Minus half the count, plus 0.5 for even counts: 20 gives -9.5, 25 gives -12.5.
        /// </summary>
        private float PositionByVoxelCount(int count)
        {
            return (-count) * 0.5f + ((count % 2 == 0) ? 0.5f : 0.0f);
        }

        /// <summary>
        /// Puts platId's container and platform under parent and all others under invisibleParent,
        /// keeping local transforms, then moves parent by whole tile sizes. z, the width index,
        /// drives the X offset and x, the depth index, drives Z; for "21" with odd width and even
        /// depth, parent goes to (-22, 0, -10).
        /// </summary>
        public void CenterAtPlatform(string platId, int x, int z)
        {
            Debug.Log("Center at: " + platId + "(" + x + "," + z + ")");
            foreach (string k in Limits.Keys)
            {
                VoxelsContainers[k].SetParent(k == platId ? parent : invisibleParent, false);
                Platforms[k].transform.SetParent(k == platId ? parent : invisibleParent, false);
            }
            parent.transform.localPosition = new Vector3(-z * (bpDef.Width % 2 == 0 ? EVEN_PLATFORM_SIZE : ODD_PLATFORM_SIZE), 0, -x * (bpDef.Depth % 2 == 0 ? EVEN_PLATFORM_SIZE : ODD_PLATFORM_SIZE));

            currentPlatformId = platId;
        }

        /// <summary>
        /// Moves every tile under parent without moving parent itself, so the grid keeps the offset
        /// of the last centered tile; currentPlatformId is unchanged.
        /// </summary>
        public void ShowAllPlatforms()
        {
            foreach (string k in Limits.Keys)
            {
                VoxelsContainers[k].SetParent(parent, false);
                Platforms[k].transform.SetParent(parent, false);
            }
        }

        public Transform GetEmptyLevelParent()
        {
            return parent;
        }

        /// <summary>
        /// Toggles only the platform objects; voxel containers keep their state.
        /// </summary>
        public void SetPlatformEnable(bool enable)
        {
            foreach (GameObject p in Platforms.Values)
            {
                p.SetActive(enable);
            }
        }

        public PlatformController GetPlatformController()
        {
            return null;
        }
    }

    /// <summary>
    /// Rectangle on the XZ plane, inclusive at From and exclusive at To, ignoring Y; its fields are
    /// public so SetLimits can shift it in place.
    /// </summary>
    internal class Limit
    {
        public int FromX;
        public int FromZ;
        public int ToX;
        public int ToZ;

        public Limit(int fromX, int fromZ, int toX, int toZ)
        {
            FromX = fromX;
            FromZ = fromZ;
            ToX = toX;
            ToZ = toZ;
        }

        public bool IsInside(Vector3 position)
        {
            return position.x >= FromX && position.x < ToX && position.z >= FromZ && position.z < ToZ;
        }

        /// <summary>
        /// Each coordinate is tested alone, so a point on one of these lines counts even outside
        /// the rectangle; ToX - 1 is the last voxel column because To is exclusive.
        /// </summary>
        public bool IsBoundary(Vector3 position)
        {
            return position.x == FromX || position.x == ToX - 1 || position.z == FromZ || position.z == ToZ - 1;
        }
    }
}
