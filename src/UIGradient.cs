/*
 * Mesh effect that recolours every vertex of a UI graphic with a two-colour gradient along y or x.
 * ModifyMesh reads the triangle vertex stream into a shared list and finds the lowest and highest
 * coordinate on the chosen axis. It maps each vertex to a 0..1 position, shifts that by Offset,
 * and writes the colours back to the VertexHelper.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/Gradient")]
public class UIGradient : BaseMeshEffect
{
    public enum Type
    {
        Vertical,
        Horizontal,
    }

    [SerializeField]
    public Type GradientType = Type.Vertical;

    /// <summary>
    /// Subtracted from each vertex's normalised position, so positive values push the gradient
    /// toward StartColor's side.
    /// </summary>
    [SerializeField, Range(-1.5f, 1.5f)]
    public float Offset = 0f;

    [SerializeField]
    public Color StartColor = Color.white;

    [SerializeField]
    public Color EndColor = Color.black;

    /// <summary>
    /// Scratch buffer shared by all instances and cleared at the start of each ModifyMesh.
    /// </summary>
    static List<UIVertex> list = new List<UIVertex>();

    public override void ModifyMesh(VertexHelper vh)
    {
        // When inactive, it returns before reading or writing vertices, so the mesh is left as
        // built.
        if (!this.IsActive())
        {
            return;
        }

        list.Clear();
        vh.GetUIVertexStream(list);

        if (list.Count > 0)
        {
            var nCount = list.Count;
            switch (GradientType)
            {
                case Type.Vertical:
                    {
                        // Both bounds start at the first vertex, so the else-if cannot miss a
                        // value; a vertex above the current highest cannot also be below the
                        // current lowest.
                        float lowest = list[0].position.y;
                        float highest = list[0].position.y;

                        float v = 0;
                        for (int i = nCount - 1; i >= 1; --i)
                        {
                            v = list[i].position.y;
                            if (v > highest)
                            {
                                highest = v;
                            }
                            else if (v < lowest)
                            {
                                lowest = v;
                            }
                        }

                        float invHeight = 1f / (highest - lowest);
                        for (int i = nCount - 1; i >= 0; --i)
                        {
                            UIVertex uiVertex = list[i];
                            // Vertical lerps from EndColor at the bottom to StartColor at the top.
                            // For example, with y from 0 to 100, a vertex at 75 and Offset 0.25
                            // gets t = 0.75 - 0.25 = 0.5, and Color32.Lerp clamps t to 0..1.
                            uiVertex.color = Color32.Lerp(EndColor, StartColor, (uiVertex.position.y - lowest) * invHeight - Offset);
                            list[i] = uiVertex;
                        }
                    }
                    break;
                case Type.Horizontal:
                    {
                        float lowest = list[0].position.x;
                        float highest = list[0].position.x;

                        float v = 0;
                        for (int i = nCount - 1; i >= 1; --i)
                        {
                            v = list[i].position.x;
                            if (v > highest)
                            {
                                highest = v;
                            }
                            else if (v < lowest)
                            {
                                lowest = v;
                            }
                        }

                        float invWidth = 1f / (highest - lowest);
                        for (int i = nCount - 1; i >= 0; --i)
                        {
                            UIVertex uiVertex = list[i];
                            // Horizontal runs the other way, from StartColor at the left to
                            // EndColor at the right, with the same Offset shift.
                            uiVertex.color = Color32.Lerp(StartColor, EndColor, (uiVertex.position.x - lowest) * invWidth - Offset);
                            list[i] = uiVertex;
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        // Writes back the same vertex count in the same order, so only the colours change.
        vh.AddUIVertexTriangleStream(list);
    }
}
