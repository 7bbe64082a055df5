// Stand-in for UnityEngine.UI's VertexHelper: the vertices and triangles a Graphic builds.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's VertexHelper, there is no FillMesh and no vertex or index count.
    /// </summary>
    public class VertexHelper
    {
        private readonly List<UIVertex> m_Vertices = new List<UIVertex>();
        private readonly List<int> m_Indices = new List<int>();

        public void Clear()
        {
            m_Vertices.Clear();
            m_Indices.Clear();
        }

        internal void AddVert(UIVertex v)
        {
            m_Vertices.Add(v);
        }

        internal void AddTriangle(int idx0, int idx1, int idx2)
        {
            m_Indices.Add(idx0);
            m_Indices.Add(idx1);
            m_Indices.Add(idx2);
        }

        // Four corners in order; two triangles (0,1,2) and (2,3,0).
        internal void AddQuad(UIVertex v0, UIVertex v1, UIVertex v2, UIVertex v3)
        {
            int start = m_Vertices.Count;
            AddVert(v0);
            AddVert(v1);
            AddVert(v2);
            AddVert(v3);
            AddTriangle(start, start + 1, start + 2);
            AddTriangle(start + 2, start + 3, start);
        }

        // Every triangle's three vertices in turn, so a quad gives six.
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int index in m_Indices)
            {
                stream.Add(m_Vertices[index]);
            }
        }

        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            if (verts == null)
            {
                return;
            }
            int start = m_Vertices.Count;
            for (int i = 0; i < verts.Count; i++)
            {
                m_Vertices.Add(verts[i]);
            }
            for (int i = 0; i + 2 < verts.Count; i += 3)
            {
                AddTriangle(start + i, start + i + 1, start + i + 2);
            }
        }
    }
}
