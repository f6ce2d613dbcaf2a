/*
 * Writes the inspector colors into the three assigned materials through _Color and _TopColor at
 * Start. ExecuteInEditMode lets this also run in the editor. Null materials are skipped, and
 * Object gets both ObjectColor and ObjectTopColor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MapInfo : MonoBehaviour
{
    public Material Base = null;
    public Material Back = null;
    public Material Object = null;
    public Color BaseColor = Color.white;
    public Color BackColor = Color.white;
    public Color ObjectColor = Color.white;
    public Color ObjectTopColor = Color.white;

    // Use this for initialization
    void Start()
    {
        UpdateColor();
    }

    void UpdateColor()
    {
        if (Base != null)
            Base.SetColor("_Color", BaseColor);
        if (Back != null)
            Back.SetColor("_Color", BackColor);
        if (Object != null)
            Object.SetColor("_Color", ObjectColor);
        if (Object != null)
            Object.SetColor("_TopColor", ObjectTopColor);
    }
}
