/*
 * Builds the gameplay scene for a blueprint on one "default" platform whose prefab matches the
 * parity of the blueprint's width and depth. Initialize records the blueprint's voxel count, picks
 * the 10x10, 11x11 or 10x11 platform, applies the texture and then creates a voxel container
 * centered on the grid with an inner-voxel container nested beneath it. Every position maps to
 * these same two containers. The platform-stepping and centering methods do nothing, and the width
 * and depth platform counts are 1.
 */
using Game.GameData;
using Game.Logic.Gameplay.Constructor;
using System;
using UnityEngine;

namespace Game.Logic.Gameplay.Constructor
{
public class NormalModelsUsher : IGameplayModelsUsher, IModelsUsher
{
    private BlueprintDefinition bpDef;

    private Transform parent;

    private GameObject platform;

    private Transform VoxelsContainer;

    private Transform InnerVoxelContainer;

    private int totalVoxels;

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

    public void Initialize(BlueprintDefinition _bpDef, Transform _parent, string platformTextureName)
    {
        this.bpDef = _bpDef;
        this.parent = _parent;
        this.totalVoxels = _bpDef.VoxelsDef.Length;
        bool widthIsEven = this.bpDef.Width % 2 == 0;
        bool depthIsEven = this.bpDef.Depth % 2 == 0;
        // Width 10 and depth 10 use 10x10, and 11 with 11 uses 11x11. Width 11 with depth 10 uses
        // 10x11 unrotated, and width 10 with depth 11 uses it turned 90 degrees.
        if (widthIsEven && depthIsEven)
        {
            this.CreatePlatform(_parent, "plataforma10x10", Resources.Load<Texture>(platformTextureName), 0);
        }
        else if (!widthIsEven && !depthIsEven)
        {
            this.CreatePlatform(_parent, "plataforma11x11", Resources.Load<Texture>(platformTextureName), 0);
        }
        else
        {
            this.CreatePlatform(_parent, "plataforma10x11", Resources.Load<Texture>(platformTextureName), (!widthIsEven) ? 0 : 90);
        }
        this.CreateVoxelContainers();
    }

    private void CreatePlatform(Transform parent, string name, Texture texture, int rot = 0)
    {
        this.platform = UnityEngine.Object.Instantiate(Garvotor.Utils.Assets.AssetsManager.LoadPrefab("Prefabs/Screens/Gameplay/" + name));
        this.platform.transform.SetParent(parent, false);
        this.platform.transform.Rotate(0f, rot, 0f);
        this.platform.transform.Find("model").GetComponent<MeshRenderer>().material.SetTexture("_MainTex", texture);
        // After a turn, x and z of the local position are swapped, so an offset of (1,0,2) becomes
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
        this.VoxelsContainer = new GameObject().transform;
        this.VoxelsContainer.name = "VoxelsContainer";
        this.VoxelsContainer.parent = this.parent;
        this.InnerVoxelContainer = new GameObject().transform;
        this.InnerVoxelContainer.name = "InnerVoxelsContainer";
        // The inner container is attached before the outer one is moved, so it keeps its offset
        // and follows it to the centered spot.
        this.InnerVoxelContainer.parent = this.VoxelsContainer.transform;
        this.VoxelsContainer.localPosition = this.VoxelContainerPosition;
    }

    private Vector3 VoxelContainerPosition
    {
        get
        {
            // Width 10 gives -5 + 0.5 = -4.5, and width 11 gives -5.5 + 0.5 = -5; both equal
            // -(n-1)/2, and depth works the same way.
            Vector3 result = new Vector3(this.PositionByVoxelCount(this.bpDef.Width), 0f, this.PositionByVoxelCount(this.bpDef.Depth));
            if (this.bpDef.Width % 2 != 0)
            {
                result.x += 0.5f;
            }
            if (this.bpDef.Depth % 2 != 0)
            {
                result.z += 0.5f;
            }
            return result;
        }
    }

    /// <summary>
    /// The position is ignored, so all voxels share one container.
    /// </summary>
    public Transform GetVoxelsContainer(Vector3 position)
    {
        return this.VoxelsContainer;
    }

    public bool IsBoundaryPosition(Vector3 position)
    {
        return false;
    }

    public Transform GetInnerVoxelContainer(Vector3 position)
    {
        return this.InnerVoxelContainer;
    }

    private float PositionByVoxelCount(int count)
    {
        // Even counts get their extra half unit here, while odd counts get it in
        // VoxelContainerPosition.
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
}
}
