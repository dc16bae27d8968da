// Stand-in for the Unity engine's UI mesh effects: IMeshModifier, BaseMeshEffect and Shadow.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public interface IMeshModifier
    {
        void ModifyMesh(VertexHelper verts);
    }

    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        protected Graphic graphic => GetComponent<Graphic>();

        protected virtual void OnEnable()
        {
            if (graphic != null)
            {
                graphic.SetVerticesDirty();
            }
        }

        protected virtual void OnDisable()
        {
            if (graphic != null)
            {
                graphic.SetVerticesDirty();
            }
        }

        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class Shadow : BaseMeshEffect
    {
        [SerializeField] private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] private Vector2 m_EffectDistance = new Vector2(1f, -1f);
        [SerializeField] private bool m_UseGraphicAlpha = true;

        public Color effectColor
        {
            get => m_EffectColor;
            // Unlike Unity's Shadow, this setter does not check for a null graphic, so setting it
            // on an object without a Graphic throws.
            set
            {
                m_EffectColor = value;
                graphic.SetVerticesDirty();
            }
        }

        public Vector2 effectDistance
        {
            get => m_EffectDistance;
            // Unity's Shadow clamps each axis to plus or minus 600 here; this stub stores the
            // value as given.
            set
            {
                m_EffectDistance = value;
                graphic.SetVerticesDirty();
            }
        }

        // Appends a copy of verts[start..end), then moves those originals by (x, y) in the shadow colour,
        // so the copy draws over them; with useGraphicAlpha the colour's alpha is scaled by the vertex's.
        protected void ApplyShadowZeroAlloc(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
        {
            for (int i = start; i < end; i++)
            {
                UIVertex vt = verts[i];
                verts.Add(vt);
                vt.position = new Vector3(vt.position.x + x, vt.position.y + y, vt.position.z);
                Color32 newColor = color;
                if (m_UseGraphicAlpha)
                {
                    newColor.a = (byte)(newColor.a * vt.color.a / 255);
                }
                vt.color = newColor;
                verts[i] = vt;
            }
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
            {
                return;
            }
            List<UIVertex> output = new List<UIVertex>();
            vh.GetUIVertexStream(output);
            ApplyShadowZeroAlloc(output, effectColor, 0, output.Count, effectDistance.x, effectDistance.y);
            vh.Clear();
            vh.AddUIVertexTriangleStream(output);
        }
    }
}
