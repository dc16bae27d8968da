using System.Collections.Generic;

namespace UnityEngine.UI {
    [AddComponentMenu("UI/Effects/Outline 2", 16)]
    public class UIOutline2 : Shadow {
        [Range(0f, 5f)]
        public float outlineSize = 0.1f;

        // Shadow.sides is too extreme (just 4 and 8), we want something in the middle
        [Range(4f, 16f)]
        public int sides = 9;

        protected UIOutline2() {}

        static List<UIVertex> list = new List<UIVertex>(1000);

        // Precalculated directions
        static Dictionary<int, Vector2[]> angles = new Dictionary<int, Vector2[]>();

        public override void ModifyMesh(VertexHelper vh) {
            if(this.IsActive()) {
                // Built once per side count and shared; 4 sides gives roughly (1,0), (0,1),
                // (-1,0), (0,-1).
                if(!angles.ContainsKey(sides)) {
                    angles.Add(sides, new Vector2[sides]);
                    for(int i = 0; i < sides; i++) {
                        angles[sides][i] = new Vector2(Mathf.Cos(2 * Mathf.PI * i / sides),
                                                       Mathf.Sin(2 * Mathf.PI * i / sides));
                    }
                }

                vh.GetUIVertexStream(list);

                // Usually the number of elements in a mesh does not change with shadow, so no need to create a new one
                int iCount = list.Count * sides;

                // https://referencesource.microsoft.com/#system/compmod/system/collections/generic/list.cs,f408a5f8b4ec7d8e
                // when Count overpass the Capacity, the Capacity is multiplied by 2, which is actually unexpected
                if(list.Capacity < iCount) list.Capacity = iCount;

                // Each pass recolours and shifts the current block of iCount vertices and appends
                // an unshifted copy, so the original ends up last and draws on top.
                int n = 0;
                iCount = list.Count;
                foreach(Vector2 angle in angles[sides]) {
                    // E.g. effectDistance (1,-1), outlineSize 0.1 and direction (0,1) give an
                    // offset of (1,-0.9).
                    ApplyShadowZeroAlloc(list, effectColor, n, n + iCount, effectDistance.x + outlineSize * angle.x,
                                         effectDistance.y + outlineSize * angle.y);
                    n += iCount;
                }

                // list now holds every ring plus the original, so the old mesh is replaced.
                vh.Clear();
                vh.AddUIVertexTriangleStream(list);
            }
        }
    }
}
