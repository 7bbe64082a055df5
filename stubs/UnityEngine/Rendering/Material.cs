// Stand-in for UnityEngine's Material: a shader plus a bag of named properties and keywords; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private Dictionary<string, object> m_Properties = new Dictionary<string, object>();
        private HashSet<string> m_Keywords = new HashSet<string>();
        private int m_RenderQueue = -1;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Shader shader { get; set; }

        // -1 stands for the shader's own queue, Geometry (2000) for every stand-in shader.
        public int renderQueue
        {
            get { return m_RenderQueue < 0 ? 2000 : m_RenderQueue; }
            set { m_RenderQueue = value; }
        }

        public float GetFloat(string name)
        {
            object value;
            if (m_Properties.TryGetValue(name, out value))
            {
                if (value is float)
                {
                    return (float)value;
                }
                if (value is int)
                {
                    return (int)value;
                }
            }
            return 0f;
        }

        public void SetInt(string name, int value)
        {
            m_Properties[name] = value;
        }

        public int GetInt(string name)
        {
            return (int)GetFloat(name);
        }

        public void SetVector(string name, Vector4 value)
        {
            m_Properties[name] = value;
        }

        public Vector4 GetVector(string name)
        {
            object value;
            return m_Properties.TryGetValue(name, out value) && value is Vector4 ? (Vector4)value : Vector4.zero;
        }

        public void SetMatrix(string name, Matrix4x4 value)
        {
            m_Properties[name] = value;
        }

        public Matrix4x4 GetMatrix(string name)
        {
            object value;
            return m_Properties.TryGetValue(name, out value) && value is Matrix4x4 ? (Matrix4x4)value : Matrix4x4.zero;
        }

        public void SetTexture(string name, Texture value)
        {
            m_Properties[name] = value;
        }

        public Texture GetTexture(string name)
        {
            object value;
            return m_Properties.TryGetValue(name, out value) ? value as Texture : null;
        }

        public void EnableKeyword(string keyword)
        {
            m_Keywords.Add(keyword);
        }

        public void DisableKeyword(string keyword)
        {
            m_Keywords.Remove(keyword);
        }

        public bool IsKeywordEnabled(string keyword)
        {
            return m_Keywords.Contains(keyword);
        }
    }
}
