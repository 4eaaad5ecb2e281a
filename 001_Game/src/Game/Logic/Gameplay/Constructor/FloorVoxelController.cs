/*
 * Acts as a floor cell placed one unit below a given position and answers the voxel-controller
 * interface with fixed values: no definition, size 1, always correct and always obligatory. Setup
 * stores the creation callback and, when a top-neighbor definition exists, spawns a single node
 * under sphereContainer colored by that neighbor. Clicking the node calls the creation callback
 * with this controller and the clicked side. Tinting, visibility and show/hide calls all go to
 * that single node, so they rely on Setup having created it.
 */
using Game.GameData;
using Game.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Logic.Gameplay.Constructor
{
public class FloorVoxelController : ClickeableGameObject, IVoxelController
{
    private Vector3 VoxelPosition;

    private Action<IVoxelController, Voxel.Side> onCreate;

    public GameObject sphereContainer;

    public GameObject container;

    private VoxelNodeController nodeController;

    public VoxelDefinition topNeighborDefinition { get; private set; }

    public Dictionary<Voxel.Side, VoxelDefinition> NeighborsDefinition { get; set; }

    public bool IsVisible
    {
        get
        {
            return base.isActiveAndEnabled;
        }
    }

    public VoxelDefinition Definition
    {
        get
        {
            return null;
        }
    }

    public bool IsOuterVoxel
    {
        get
        {
            return false;
        }
    }

    public string GetPlatformId
    {
        get
        {
            return string.Empty;
        }
    }

    public bool IsActiveAndEnabled
    {
        get
        {
            return base.isActiveAndEnabled;
        }
    }

    public string CurrentColor
    {
        get
        {
            return null;
        }
    }

    public Vector3 GetPosition()
    {
        return base.transform.localPosition;
    }

    public Vector3 GetWorldPosition()
    {
        return base.transform.position;
    }

    public int GetSize()
    {
        return 1;
    }

    public bool IsInnerVoxel()
    {
        return false;
    }

    public bool IsCorrect
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// The animate flag is ignored, so visibility always switches at once.
    /// </summary>
    public void SetVisibility(bool isVisible, bool animate = false)
    {
        base.gameObject.SetActive(isVisible);
    }

    public void Setup(Vector3 position, Action<IVoxelController, Voxel.Side> onCreate, VoxelDefinition topNeighborDefinition)
    {
        this.topNeighborDefinition = topNeighborDefinition;
        this.onCreate = onCreate;
        this.VoxelPosition = position;
        // The floor sits one unit under the requested cell, so (2,0,3) becomes (2,-1,3).
        this.VoxelPosition += Vector3.down;
        base.transform.localPosition = this.VoxelPosition;
        this.nodeController = this.CreateSphere(this.topNeighborDefinition, Voxel.Side.Top);
    }

    private VoxelNodeController CreateSphere(VoxelDefinition neighborDefinition, Voxel.Side side)
    {
        // Without a top neighbor no node is made, and nodeController stays unset for the
        // node-forwarding methods below.
        if (neighborDefinition == null)
        {
            return null;
        }
        GameObject nodeGameObject = this.CreateNodeGameObject();
        // Passing false keeps the prefab's local transform relative to the container instead of
        // its world placement.
        nodeGameObject.transform.SetParent(this.sphereContainer.transform, false);
        VoxelNodeController node = nodeGameObject.GetComponent<VoxelNodeController>();
        // The node starts in the neighbor's color, reports clicks through OnClickNode and sends
        // holds to this object's OnHold.
        node.Setup(neighborDefinition.Color, neighborDefinition, new Action<Voxel.Side>(this.OnClickNode), new Action(this.OnHold), side);
        return node;
    }

    public void TintNode(string color)
    {
        this.nodeController.TintColor(color);
    }

    public void ResetNodeTint()
    {
        // Restores the tint given at creation, which is the top neighbor's color.
        this.nodeController.TintColor(this.topNeighborDefinition.Color);
    }

    /// <summary>
    /// Overridable so a subclass can spawn a different node prefab.
    /// </summary>
    protected virtual GameObject CreateNodeGameObject()
    {
        return UnityEngine.Object.Instantiate(Garvotor.Utils.Assets.AssetsManager.LoadPrefab("Prefabs/Screens/Gameplay/VoxelNode"));
    }

    public void UpdateNode(bool visible)
    {
        this.nodeController.SetVisible(visible);
    }

    private void OnClickNode(Voxel.Side side)
    {
        this.onCreate(this, side);
    }

    public void DisableRenderer()
    {
        // Deactivates the GameObject of the first Renderer found in this hierarchy.
        base.GetComponentInChildren<Renderer>().gameObject.SetActive(false);
    }

    public void ShowNodesView()
    {
        this.nodeController.ShowView();
    }

    public void HideNodesView()
    {
        this.nodeController.HideView();
    }

    public bool IsObligatoryVoxel()
    {
        return true;
    }
}
}
