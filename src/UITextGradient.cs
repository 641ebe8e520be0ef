/*
 * A UI mesh effect for Text that recolors every vertex by its height, giving a vertical gradient
 * from bottomColor to topColor. ModifyMesh copies out the vertices, finds the lowest and highest
 * y, and turns each vertex's height into a fraction t from 0 at the bottom to 1 at the top.
 * CenterColor then maps t to a color around the center point.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[AddComponentMenu("UI/Effects/TextGradient")]
[RequireComponent(typeof(Text))]

public class UITextGradient : BaseMeshEffect
{
    public Color32 topColor = Color.white;
    public Color32 bottomColor = Color.black;
    [Range(0, 1)]
    public float center = 0.5f;

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
            return;

        var count = vh.currentVertCount;
        if (count == 0)
            return;

        var vertexs = new List<UIVertex>();
        for (var i = 0; i < count; i++)
        {
            var vertex = new UIVertex();
            vh.PopulateUIVertex(ref vertex, i);
            vertexs.Add(vertex);
        }

        // Both bounds start at the first vertex, so the else-if in the loop still finds the true
        // minimum.
        var topY = vertexs[0].position.y;
        var bottomY = vertexs[0].position.y;

        for (var i = 1; i < count; i++)
        {
            var y = vertexs[i].position.y;
            if (y > topY)
            {
                topY = y;
            }
            else if (y < bottomY)
            {
                bottomY = y;
            }
        }

        var height = topY - bottomY;

        for (var i = 0; i < count; i++)
        {
            var vertex = vertexs[i];
            // For example, with bottomY 0 and topY 20, a vertex at y 5 gets t = 0.25.
            vertex.color = CenterColor(bottomColor, topColor, (vertex.position.y - bottomY) / height);
            vh.SetUIVertex(vertex, i);
        }
    }

    /// <summary>
    /// 垂直渐变
    /// </summary>
    Color32 CenterColor(Color32 bc, Color32 tc, float t)
    {
        if (center == 0)
        {
            return bc;
        }
        if (center == 1)
        {
            return tc;
        }
        // The middle color is always the halfway blend, whatever center is. With center 0.5, t
        // 0.25 gives a blend halfway from bottom toward the middle color, and t 0.75 gives a blend
        // halfway from the middle color toward the top.
        var centerColor = Color32.Lerp(bottomColor, topColor, 0.5f);
        var cc = tc;
        if (t < center)
        {
            cc = Color32.Lerp(bottomColor, centerColor, t / center);
        }
        else
        {
            cc = Color32.Lerp(centerColor, topColor, (t - center) / (1 - center));
        }
        return cc;
    }
}
