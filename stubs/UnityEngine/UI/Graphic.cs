// Stand-in for UnityEngine.UI's Graphic, MaskableGraphic and CanvasUpdate: colour, material, raycast flag, vertex rebuild at frame end.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public enum CanvasUpdate
    {
        PreRender = 3
    }

    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;
        [SerializeField] protected Material m_Material;

        private static Material s_DefaultMaterial;
        private List<UIVertex> m_BuiltVertices = new List<UIVertex>();

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                if (m_Color.Equals(value))
                {
                    return;
                }
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public virtual Material material
        {
            get
            {
                if (m_Material != null)
                {
                    return m_Material;
                }
                if (s_DefaultMaterial == null)
                {
                    s_DefaultMaterial = new Material(Shader.Find("UI/Default"));
                }
                return s_DefaultMaterial;
            }
            set { m_Material = value; }
        }

        public RectTransform rectTransform
        {
            get
            {
                RectTransform rect = transform as RectTransform;
                if (rect == null)
                {
                    rect = gameObject.AddComponent<RectTransform>();
                }
                return rect;
            }
        }

        // The stand-in's rebuilt mesh: the triangle stream (three vertices a triangle) of the last rebuild.
        public IList<UIVertex> builtVertices
        {
            get { return m_BuiltVertices.AsReadOnly(); }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetVerticesDirty();
        }

        public virtual void SetVerticesDirty()
        {
            // This stub marks a graphic dirty even while it is inactive, whereas Unity's
            // SetVerticesDirty returns at once for an inactive graphic; RebuildAll skips the
            // inactive graphic instead, and OnEnable marks it dirty again.
            GraphicRebuilds.MarkDirty(this);
        }

        public virtual void Rebuild(CanvasUpdate update)
        {
            if (update == CanvasUpdate.PreRender && GraphicRebuilds.TakeDirty(this))
            {
                UpdateGeometry();
            }
        }

        internal void UpdateGeometry()
        {
            VertexHelper vh = new VertexHelper();
            OnPopulateMesh(vh);
            foreach (BaseMeshEffect effect in GetComponents<BaseMeshEffect>())
            {
                if (effect.isActiveAndEnabled)
                {
                    effect.ModifyMesh(vh);
                }
            }
            List<UIVertex> stream = new List<UIVertex>();
            vh.GetUIVertexStream(stream);
            m_BuiltVertices = stream;
        }

        // One quad over the rect in the graphic's colour.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            Rect r = rectTransform.rect;
            AddRectQuad(vh, r.xMin, r.yMin, r.xMax, r.yMax, color);
        }

        // Corners bottom-left, top-left, top-right, bottom-right with uv 0..1.
        internal static void AddRectQuad(VertexHelper vh, float xMin, float yMin, float xMax, float yMax, Color32 c)
        {
            vh.AddQuad(
                MakeVert(xMin, yMin, 0, 0, c),
                MakeVert(xMin, yMax, 0, 1, c),
                MakeVert(xMax, yMax, 1, 1, c),
                MakeVert(xMax, yMin, 1, 0, c));
        }

        internal static UIVertex MakeVert(float x, float y, float u, float v, Color32 c)
        {
            UIVertex vert = UIVertex.simpleVert;
            vert.position = new Vector3(x, y, 0);
            vert.uv0 = new Vector4(u, v, 0, 0);
            vert.color = c;
            return vert;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    // Graphics marked dirty; each is rebuilt once at the end of the frame while it is active.
    internal static class GraphicRebuilds
    {
        private static readonly HashSet<Graphic> s_Dirty = new HashSet<Graphic>(ReferenceEqualityComparer.Instance);
        private static bool s_Hooked;

        internal static void MarkDirty(Graphic graphic)
        {
            Hook();
            s_Dirty.Add(graphic);
        }

        internal static bool TakeDirty(Graphic graphic)
        {
            return s_Dirty.Remove(graphic);
        }

        private static void Hook()
        {
            if (s_Hooked)
            {
                return;
            }
            s_Hooked = true;
            // Unity rebuilds dirty graphics in its canvas update just before canvases render,
            // while this stub rebuilds nothing until the engine's end-of-frame event.
            Engine.EndOfFrame += RebuildAll;
            Engine.Resetting += s_Dirty.Clear;
        }

        private static void RebuildAll()
        {
            if (s_Dirty.Count == 0)
            {
                return;
            }
            List<Graphic> pending = new List<Graphic>(s_Dirty);
            s_Dirty.Clear();
            foreach (Graphic graphic in pending)
            {
                // An inactive graphic is marked dirty again when it is enabled.
                if (graphic == null || !graphic.IsActive())
                {
                    continue;
                }
                try
                {
                    graphic.UpdateGeometry();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
