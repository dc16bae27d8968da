// Stand-in for the Unity engine's UI VertexHelper: the vertices and triangles of a graphic's mesh while it is rebuilt.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        private readonly List<UIVertex> m_Verts = new List<UIVertex>();
        private readonly List<int> m_Indices = new List<int>();

        public void Clear()
        {
            m_Verts.Clear();
            m_Indices.Clear();
        }

        public void AddVert(UIVertex _vertex) => m_Verts.Add(_vertex);

        public void AddTriangle(int _a, int _b, int _c)
        {
            m_Indices.Add(_a);
            m_Indices.Add(_b);
            m_Indices.Add(_c);
        }

        // Fills the list (cleared first) with one vertex per triangle corner.
        public void GetUIVertexStream(List<UIVertex> _stream)
        {
            _stream.Clear();
            foreach (int index in m_Indices)
            {
                _stream.Add(m_Verts[index]);
            }
        }

        // The mesh becomes the given triangle stream (three vertices per triangle), as the engine's split of a stream does.
        public void AddUIVertexTriangleStream(List<UIVertex> _stream)
        {
            Clear();
            m_Verts.AddRange(_stream);
            for (int i = 0; i < _stream.Count; i++)
            {
                m_Indices.Add(i);
            }
        }
    }
}
