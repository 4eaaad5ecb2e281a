/*
 * Colours a UI graphic with a gradient (a mesh effect): the vertices of the graphic's mesh are tinted
 * with EffectGradient along the effect's angle (0 = left to right, 90 = bottom to top) each time
 * the graphic's mesh is built (ModifyMesh); a switched-off effect leaves the mesh as it is.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    [RequireComponent(typeof(UnityEngine.UI.Graphic))]
    public class UIGradient : MonoBehaviour
    {
        [SerializeField]
        private Gradient _effectGradient = new Gradient();

        public float GradientAngle;

        public Gradient EffectGradient
        {
            get { return _effectGradient; }
            set { _effectGradient = value; }
        }

        /// <summary>
        /// Tints each vertex with the gradient's colour at its position along the gradient's
        /// direction, over the mesh's extent.
        /// </summary>
        public void ModifyMesh(VertexHelper vertexHelper)
        {
            if (!enabled || vertexHelper == null || vertexHelper.currentVertCount == 0 || _effectGradient == null)
            {
                return;
            }

            var radians = GradientAngle * Mathf.Deg2Rad;
            var direction = new Vector2(Mathf.Cos(radians), Mathf.Sin(radians));
            var vertex = new UIVertex();

            var min = float.MaxValue;
            var max = float.MinValue;
            for (var i = 0; i < vertexHelper.currentVertCount; i++)
            {
                vertexHelper.PopulateUIVertex(ref vertex, i);
                var along = Vector2.Dot(new Vector2(vertex.position.x, vertex.position.y), direction);
                min = Mathf.Min(min, along);
                max = Mathf.Max(max, along);
            }

            var extent = max - min;
            for (var i = 0; i < vertexHelper.currentVertCount; i++)
            {
                vertexHelper.PopulateUIVertex(ref vertex, i);
                var along = Vector2.Dot(new Vector2(vertex.position.x, vertex.position.y), direction);
                var time = extent > 0f ? (along - min) / extent : 0f;
                vertex.color = (Color32)((Color)vertex.color * _effectGradient.Evaluate(time));
                vertexHelper.SetUIVertex(vertex, i);
            }
        }
    }
}
