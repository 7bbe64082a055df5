// Stand-in for UnityEngine.UI's Shadow and Outline: copies of the mesh in the effect colour, offset by the effect distance.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Shadow : BaseMeshEffect
    {
        [SerializeField] private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] private Vector2 m_EffectDistance = new Vector2(1f, -1f);

        public Color effectColor
        {
            get { return m_EffectColor; }
            set
            {
                m_EffectColor = value;
                MarkGraphicDirty();
            }
        }

        public Vector2 effectDistance
        {
            get { return m_EffectDistance; }
            set
            {
                // Unity's effectDistance setter clamps each component to ±600; this stub stores
                // any value.
                m_EffectDistance = value;
                MarkGraphicDirty();
            }
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
            {
                return;
            }
            List<UIVertex> source = new List<UIVertex>();
            vh.GetUIVertexStream(source);
            List<UIVertex> output = new List<UIVertex>();
            foreach (Vector2 offset in Offsets())
            {
                AddCopy(source, output, offset);
            }
            output.AddRange(source);
            vh.Clear();
            vh.AddUIVertexTriangleStream(output);
        }

        internal virtual Vector2[] Offsets()
        {
            return new Vector2[] { m_EffectDistance };
        }

        // A copy in the effect colour, its alpha scaled by each vertex's own alpha.
        private void AddCopy(List<UIVertex> source, List<UIVertex> output, Vector2 offset)
        {
            Color32 shade = m_EffectColor;
            foreach (UIVertex v in source)
            {
                UIVertex copy = v;
                copy.position = new Vector3(v.position.x + offset.x, v.position.y + offset.y, v.position.z);
                Color32 c = shade;
                // Unity scales by vertex alpha only when useGraphicAlpha is true, its default;
                // this stub has no such switch.
                c.a = (byte)(c.a * v.color.a / 255);
                copy.color = c;
                output.Add(copy);
            }
        }
    }

    public class Outline : Shadow
    {
        internal override Vector2[] Offsets()
        {
            Vector2 d = effectDistance;
            return new Vector2[]
            {
                new Vector2(d.x, d.y),
                new Vector2(d.x, -d.y),
                new Vector2(-d.x, d.y),
                new Vector2(-d.x, -d.y)
            };
        }
    }
}
