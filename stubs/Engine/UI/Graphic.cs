// Stand-in for the Unity engine's UI Graphic: a coloured quad over its RectTransform, rebuilt at once when marked dirty.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        // The last rebuilt mesh, after every IMeshModifier on the object, as a triangle stream (three vertices per triangle).
        public List<UIVertex> lastMesh { get; } = new List<UIVertex>();

        public virtual Color color
        {
            get => m_Color;
            set
            {
                if (!m_Color.Equals(value))
                {
                    m_Color = value;
                    SetVerticesDirty();
                }
            }
        }

        protected virtual void OnEnable() => SetAllDirty();

        public void SetAllDirty()
        {
            SetLayoutDirty();
            SetVerticesDirty();
            SetMaterialDirty();
        }

        // Nothing is laid out or drawn here.
        public void SetLayoutDirty() { }

        public void SetMaterialDirty() { }

        // Rebuilds the mesh: the rect's quad in the graphic's colour, then each mesh modifier in component order.
        public void SetVerticesDirty()
        {
            if (!IsActive())
            {
                return;
            }
            Rect r = GetComponent<RectTransform>().rect;
            Color32 c = color;
            VertexHelper vh = new VertexHelper();
            vh.AddVert(new UIVertex { position = new Vector3(r.x, r.y, 0f), color = c });
            vh.AddVert(new UIVertex { position = new Vector3(r.x, r.y + r.height, 0f), color = c });
            vh.AddVert(new UIVertex { position = new Vector3(r.x + r.width, r.y + r.height, 0f), color = c });
            vh.AddVert(new UIVertex { position = new Vector3(r.x + r.width, r.y, 0f), color = c });
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
            foreach (Component component in GetComponents<Component>())
            {
                if (component is IMeshModifier modifier)
                {
                    modifier.ModifyMesh(vh);
                }
            }
            vh.GetUIVertexStream(lastMesh);
        }
    }
}
