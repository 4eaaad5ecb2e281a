/*
 * The six faces of a voxel (plus None, a tap on the voxel itself rather than on a face), the unit
 * step from a voxel to its neighbour on each face, and the rotation that turns a face node (built
 * pointing up) to look out of that face.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.GameData
{
    public class Voxel
    {
        public enum Side
        {
            None,
            Top,
            Bottom,
            Left,
            Right,
            Front,
            Back
        }

        /// <summary>
        /// Step to the neighbouring cell through each face. Front is +z and Back is -z.
        /// </summary>
        public static readonly Dictionary<Side, Vector3> Direction = new Dictionary<Side, Vector3>
        {
            { Side.None, Vector3.zero },
            { Side.Top, Vector3.up },
            { Side.Bottom, Vector3.down },
            { Side.Left, Vector3.left },
            { Side.Right, Vector3.right },
            { Side.Front, Vector3.forward },
            { Side.Back, Vector3.back }
        };

        /// <summary>
        /// Local rotation of a node so that its up axis points along Direction[side].
        /// </summary>
        public static readonly Dictionary<Side, Quaternion> NodeRotation = new Dictionary<Side, Quaternion>
        {
            { Side.None, Quaternion.identity },
            { Side.Top, Quaternion.identity },
            { Side.Bottom, Quaternion.Euler(180f, 0f, 0f) },
            { Side.Left, Quaternion.Euler(0f, 0f, 90f) },
            { Side.Right, Quaternion.Euler(0f, 0f, -90f) },
            { Side.Front, Quaternion.Euler(90f, 0f, 0f) },
            { Side.Back, Quaternion.Euler(-90f, 0f, 0f) }
        };
    }
}
