/*
 * Colors a UI graphic's vertices from bottomColor at its lowest vertex to topColor at its highest.
 * ModifyMesh first scans all vertices to find the vertical range. It then sets each vertex color
 * by that vertex's height within the range.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGradient : BaseMeshEffect
{
    [SerializeField]
    private Color32 topColor = Color.white;

    [SerializeField]
    private Color32 bottomColor = Color.black;
    
    //==========================================
    // 매쉬 갱신
    //==========================================
    public override void ModifyMesh(VertexHelper vh)
    {
        if (IsActive() == false)
        {
            return;
        }

        // Starting from the extreme float values lets the first vertex set both bounds.
        var bottomY = float.MaxValue;
        var topY = float.MinValue;

        UIVertex uiVertex = new UIVertex();
        for (int i = 0; i < vh.currentVertCount; i++)
        {
            vh.PopulateUIVertex(ref uiVertex, i);
            if (uiVertex.position.y > topY)
            {
                topY = uiVertex.position.y;
            }
            if (uiVertex.position.y < bottomY)
            {
                bottomY = uiVertex.position.y;
            }
        }

        var height = topY - bottomY;
        for (var i = 0; i < vh.currentVertCount; i++)
        {
            vh.PopulateUIVertex(ref uiVertex, i);
            // Example: with bottomY 0 and topY 100, a vertex at y 25 gets the color a quarter of
            // the way from bottomColor to topColor.
            uiVertex.color = Color32.Lerp(bottomColor, topColor, (uiVertex.position.y - bottomY) / height);
            vh.SetUIVertex(uiVertex, i);
        }
    }
}
