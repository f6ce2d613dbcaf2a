using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Vertical colour gradient applied to UI graphic vertices.
/// </summary>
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

        // Despite the names, lim_top ends as the smallest y and lim_bottom as the largest.
        var lim_top = float.MaxValue;
        var lim_bottom = float.MinValue;

        UIVertex uiVertex = new UIVertex();
        for (int i = 0; i < vh.currentVertCount; i++)
        {
            vh.PopulateUIVertex(ref uiVertex, i);
            if (uiVertex.position.y > lim_bottom)
            {
                lim_bottom = uiVertex.position.y;
            }
            if (uiVertex.position.y < lim_top)
            {
                lim_top = uiVertex.position.y;
            }
        }

        // If every vertex has the same y this is 0, and the lerp factor becomes NaN.
        var dt_v = lim_bottom - lim_top;
        for (var i = 0; i < vh.currentVertCount; i++)
        {
            vh.PopulateUIVertex(ref uiVertex, i);
            // Lowest y gets bottomColor and highest gets topColor; a vertex halfway up blends
            // evenly.
            uiVertex.color = Color32.Lerp(bottomColor, topColor, (uiVertex.position.y - lim_top) / dt_v);
            vh.SetUIVertex(uiVertex, i);
        }
    }
}
