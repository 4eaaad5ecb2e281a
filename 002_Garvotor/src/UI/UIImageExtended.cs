/*
 * An Image that can mirror its picture horizontally, vertically, or both. After the base Image
 * builds its mesh, each enabled axis squeezes the existing vertices into one half of the rect and
 * adds a mirrored copy in the other half, with two triangles for every four new vertices. The
 * vertical pass runs after the horizontal one, so with both set it works on the doubled mesh and
 * fills four quadrants.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.UI
{
	[AddComponentMenu("UI/Garvotor/Image Extended")]
    public class UIImageExtended : Image
    {
        [SerializeField]
        private bool m_MirrorHorizontal = false;
        [SerializeField]
        private bool m_MirrorVeritical = false;

        /// <summary>
        /// The setter only stores the flag. The mesh reflects it the next time it is rebuilt.
        /// </summary>
        public bool MirrorHorizontal {
            get{return m_MirrorHorizontal;}
            set {m_MirrorHorizontal = value;}
        }

        public bool MirrorVertical {
            get{return m_MirrorVeritical;}
            set{m_MirrorVeritical = value;}
        }

        /// <summary>
        /// Mirroring runs after the base mesh is built, so it works on the final vertices.
        /// </summary>
        protected override void OnPopulateMesh (VertexHelper toFill)
        {
            base.OnPopulateMesh (toFill);
            UpdateMirror (toFill);
        }

        private void UpdateMirror (VertexHelper toFill)
        {
            //Calculate image rect
            var rt = transform as RectTransform;
            Rect r = rt.rect;

            //Mirror the X axis
            if (m_MirrorHorizontal)
            {
                // Counted before any vertex is added. The loop therefore visits only original
                // vertices, and this number is the index where the copies start.
                var vertexCount = toFill.currentVertCount;

                for (int i = 0; i < vertexCount; i++)
                {
                    //Create temp vertex
                    UIVertex vt;
                    vt = new UIVertex();
                    //Populate temp vertex with the old vertex
                    toFill.PopulateUIVertex (ref vt, i);
                    //Squeeze the original vertex into the left half
                    vt.position = new Vector3 (vt.position.x - (vt.position.x - r.xMin) * 0.5f, vt.position.y, vt.position.z);
                    // x moves to (x + xMin) / 2, and its copy goes to 2 × center minus that value.
                    // In a rect from -50 to 50, x = 50 becomes 0 with its copy also at 0, while x
                    // = -50 stays -50 and its copy lands at 50.
                    toFill.SetUIVertex (vt, i);

                    //Add its mirror image on the other side of the center
                    vt.position = new Vector3 (vt.position.x + (rt.rect.center.x - vt.position.x) * 2f, vt.position.y, vt.position.z);
                    toFill.AddVert (vt);
                }

                //Every quad is made of 4 vertices and 2 triangles
                int triCounter = vertexCount / 4;
                // Relies on the mesh being quads of four consecutive vertices. Copies are added in
                // the same order, so each new group of four forms two triangles like the
                // originals. For a simple image, 4 vertices give copies at indices 4 to 7, with
                // triangles (4,5,6) and (6,7,4).
                for (int i = triCounter; i > 0; i--)
                {
                    //Triangle 1
                    toFill.AddTriangle (vertexCount, vertexCount + 1, vertexCount + 2);
                    //Triangle 2
                    toFill.AddTriangle (vertexCount + 2, vertexCount + 3, vertexCount);
                    vertexCount += 4;
                }
            }

            // Mirror the Y axis
            if (m_MirrorVeritical)
            {
                // Read after the horizontal pass. With both flags on, this count includes the
                // mirrored copies, and the whole doubled mesh is mirrored again.
                var vertexCount = toFill.currentVertCount;

                for (int i = 0; i < vertexCount; i++)
                {
                    //Create temp vertex
                    UIVertex vt;
                    vt = new UIVertex();
                    //Populate temp vertex with the old vertex
                    toFill.PopulateUIVertex (ref vt, i);
                    //Squeeze the original vertex into the top half
                    vt.position = new Vector3 (vt.position.x, vt.position.y + (r.yMax - vt.position.y) * 0.5f, vt.position.z);
                    // y moves to (y + yMax) / 2, and its copy goes to 2 × center minus that value.
                    // In a rect from -50 to 50, y = -50 moves to 0, while y = 50 stays 50 and its
                    // copy lands at -50.
                    toFill.SetUIVertex (vt, i);

                    //Add its mirror image on the other side of the center
                    vt.position = new Vector3 (vt.position.x, vt.position.y + (rt.rect.center.y - vt.position.y) * 2f, vt.position.z);
                    toFill.AddVert (vt);
                }

                //Every quad is made of 4 vertices and 2 triangles
                int triCounter = vertexCount / 4;
                for (int i = triCounter; i > 0; i--)
                {
                    //Triangle 1
                    toFill.AddTriangle (vertexCount, vertexCount + 1, vertexCount + 2);
                    //Triangle 2
                    toFill.AddTriangle (vertexCount + 2, vertexCount + 3, vertexCount);
                    vertexCount += 4;
                }
            }
        }
    }
}
