/*
 * Lays out the free-mode scene as one "default" platform over a grid of configurable size, 11 by
 * 15 by 11 unless SetSize is called. Initialize ignores the blueprint, loads the free-mode
 * platform prefab under the parent, applies the given texture and then builds three containers. A
 * rotation container sits at the parent's origin, and floor-voxel and voxel containers below it
 * share one offset that centers the grid. Sizes must be set before Initialize because the offset
 * is computed while the containers are built. The voxel count stays 0, and the multi-platform
 * members are empty or return constants.
 */
using Game.GameData;
using Game.Logic.Gameplay.Constructor;
using Game.Utils;
using System;
using UnityEngine;

namespace Game.Logic.Gameplay.Constructor
{
public class FreeStyleUsher : IModelsUsher
{
    private Transform parent;

    private GameObject platform;

    private Transform FloorVoxelsContainer;

    private Transform VoxelsRotationContainer;

    private Transform VoxelsContainer;

    private int totalVoxels;

    public int SizeX { get; private set; }

    public int SizeY { get; private set; }

    public int SizeZ { get; private set; }

    public FreeStyleUsher()
    {
        this.SizeX = 11;
        this.SizeY = 15;
        this.SizeZ = 11;
    }

    /// <summary>
    /// Only containers created afterwards see the new sizes, because Initialize reads them when it
    /// positions the containers.
    /// </summary>
    public void SetSize(int x, int y, int z)
    {
        this.SizeX = x;
        this.SizeY = y;
        this.SizeZ = z;
    }

    public bool HasNextPlatform()
    {
        return false;
    }

    public void ShowNextPlatform()
    {
    }

    public string CurrentPlatformId()
    {
        return "default";
    }

    public int CurrentPlatformTotalVoxels()
    {
        return this.totalVoxels;
    }

    public Transform GetEmptyLevelParent()
    {
        return this.parent;
    }

    public void SetPlatformEnable(bool enable)
    {
        this.platform.SetActive(enable);
    }

    public PlatformController GetPlatformController()
    {
        return this.platform.GetComponent<PlatformController>();
    }

    public void Initialize(BlueprintDefinition _bpDef, Transform _parent, string platformTextureName)
    {
        this.parent = _parent;
        this.totalVoxels = 0;
        // Rotation 0 is passed, so the x/z swap in CreatePlatform never runs here.
        this.CreatePlatform(_parent, "plataformaFreeMode", Resources.Load<Texture>(platformTextureName), 0);
        this.CreateVoxelContainers();
    }

    private void CreatePlatform(Transform parent, string name, Texture texture, int rot = 0)
    {
        this.platform = UnityEngine.Object.Instantiate(Garvotor.Utils.Assets.AssetsManager.LoadPrefab("Prefabs/Screens/FreeMode/" + name));
        this.platform.transform.SetParent(parent, false);
        this.platform.transform.Rotate(0f, rot, 0f);
        // Reading .material gives this renderer its own material instance, so the texture change
        // stays on this platform.
        this.platform.transform.Find("model").GetComponent<MeshRenderer>().material.SetTexture("_MainTex", texture);
        // A turned platform gets x and z of its local position swapped, so (1,0,2) becomes
        // (2,0,1).
        if (rot != 0)
        {
            Vector3 localPosition = this.platform.transform.localPosition;
            float z = localPosition.z;
            localPosition.z = localPosition.x;
            localPosition.x = z;
            this.platform.transform.localPosition = localPosition;
        }
    }

    private void CreateVoxelContainers()
    {
        // Order matters: the floor container is parented to the rotation container, and the voxel
        // container copies the floor container's position.
        this.CreateRotationContainer();
        this.CreateFloorVoxelsContainer();
        this.CreateVoxelsContainer();
    }

    private void CreateRotationContainer()
    {
        this.VoxelsRotationContainer = new GameObject().transform;
        this.VoxelsRotationContainer.name = "VoxelsRotationContainer";
        // Assigning parent keeps the world position, so localPosition is then reset to zero under
        // the parent.
        this.VoxelsRotationContainer.parent = this.parent;
        this.VoxelsRotationContainer.localPosition = Vector3.zero;
    }

    private void CreateFloorVoxelsContainer()
    {
        this.FloorVoxelsContainer = new GameObject().transform;
        this.FloorVoxelsContainer.name = "FloorVoxelsContainer";
        this.FloorVoxelsContainer.parent = this.VoxelsRotationContainer;
        this.FloorVoxelsContainer.localPosition = this.VoxelContainerPosition;
    }

    private void CreateVoxelsContainer()
    {
        this.VoxelsContainer = new GameObject().transform;
        this.VoxelsContainer.name = "VoxelsContainer";
        this.VoxelsContainer.parent = this.VoxelsRotationContainer;
        // Both containers share one offset, so floor cells and placed voxels line up.
        this.VoxelsContainer.localPosition = this.FloorVoxelsContainer.localPosition;
    }

    private Vector3 VoxelContainerPosition
    {
        get
        {
            // Both parities end at -(n-1)/2: size 11 gives -5.5 here plus 0.5 below, which is -5,
            // and size 10 gives -5 + 0.5 from the helper, which is -4.5.
            Vector3 result = new Vector3(this.PositionByVoxelCount(this.SizeX), 0f, this.PositionByVoxelCount(this.SizeZ));
            if (this.SizeX % 2 != 0)
            {
                result.x += 0.5f;
            }
            if (this.SizeZ % 2 != 0)
            {
                result.z += 0.5f;
            }
            return result;
        }
    }

    /// <summary>
    /// The position is ignored, and this overload returns the floor container, not the voxel
    /// container.
    /// </summary>
    public Transform GetVoxelsContainer(Vector3 position)
    {
        return this.FloorVoxelsContainer;
    }

    public Transform GetVoxelsRotationContainer()
    {
        return this.VoxelsRotationContainer;
    }

    public Transform GetVoxelsContainer()
    {
        return this.VoxelsContainer;
    }

    public bool IsBoundaryPosition(Vector3 position)
    {
        return false;
    }

    public Transform GetInnerVoxelContainer(Vector3 position)
    {
        return null;
    }

    /// <summary>
    /// Even counts get their extra half unit here, while odd counts get it in
    /// VoxelContainerPosition.
    /// </summary>
    private float PositionByVoxelCount(int count)
    {
        return -(float)count * 0.5f + ((count % 2 != 0) ? 0f : 0.5f);
    }

    public void CenterAtPlatform(string platId, int x, int z)
    {
    }

    public void ShowAllPlatforms()
    {
    }

    public int NumWidthPlatforms
    {
        get
        {
            return 1;
        }
    }

    public int NumDepthPlatforms
    {
        get
        {
            return 1;
        }
    }

    public string GetPlatformId(Vector3 position)
    {
        return "default";
    }
}
}
