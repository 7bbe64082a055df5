// Stand-in for UnityEngine.UI's BaseMeshEffect: a component that changes its Graphic's vertices when they are rebuilt.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class BaseMeshEffect : UIBehaviour
    {
        protected Graphic graphic
        {
            get { return GetComponent<Graphic>(); }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            MarkGraphicDirty();
        }

        protected override void OnDisable()
        {
            MarkGraphicDirty();
            base.OnDisable();
        }

        internal void MarkGraphicDirty()
        {
            Graphic g = graphic;
            if (g != null)
            {
                g.SetVerticesDirty();
            }
        }

        public abstract void ModifyMesh(VertexHelper vh);
    }
}
