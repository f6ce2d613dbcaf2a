/*
 * Snaps a horizontal scroll view so that one child of Grid sits in the middle of this component's
 * rect. All of this only acts when Center is set. A drag cancels any snap in progress, and ending
 * a drag picks a child with FindNearestCenter. CalcCenterPos then turns that child into a Grid x
 * offset, and Update eases Grid.anchoredPosition toward that target. SetCenter jumps to the offset
 * directly, and Clamp keeps the Grid's edges from moving inside the viewport.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIScrollRectSnap : UIBehaviour, IDragHandler, IEndDragHandler
{
    // Clamp
    public bool       Clamp;
    // Center 
    public bool       Center;
    // Grid
    public RectTransform Grid;

    /// <summary>
    /// The Grid anchored x that Update eases toward; it is only meaningful while Move is true.
    /// </summary>
    float TargetPos;
    bool  Move;

    // Update
    void Update()
    {
        if (!Center)
        {
            return;
        }
        if (Move)
        {
            Vector2 pos = Grid.anchoredPosition;
            // Each frame covers 20 × deltaTime of the remaining gap, about a third at 60 fps; Lerp
            // clamps t, so a deltaTime of 0.05 or more lands at once.
            pos.x = Mathf.Lerp(pos.x, TargetPos, 20.0f * Time.deltaTime);
            Grid.anchoredPosition = pos;
            // Snapping stops once the remaining gap is within float tolerance.
            if (Mathf.Approximately(pos.x, TargetPos))
            {
                Move = false;
            }
        }
    }

    // OnDrag
    public void OnDrag(PointerEventData eventData)
    {
        if (!Center)
        {
            return;
        }
        // Dragging stops the snap so the user's drag controls the position.
        Move = false;
    }

    // OnEndDrag
    public void OnEndDrag(PointerEventData eventData)
    {
        if (!Center)
        {
            return;
        }
        Vector2 pos;
        // If no child can be resolved, the Grid stays where the drag left it.
        if (!CalcCenterPos(FindNearestCenter(), out pos))
        {
            return;
        }
        TargetPos = pos.x;
        Move = true;
    }

    // FindNearestCenter
    public GameObject FindNearestCenter()
    {
        if (Grid == null)
        {
            return null;
        }
        RectTransform rtScrollRect = GetComponent<RectTransform>();
        if (rtScrollRect == null)
        {
            return null;
        }
        // ForceRebuild
        LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
        // Rebuilding the layouts first keeps the child rects and positions read below current for
        // this frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(Grid.GetComponent<RectTransform>());
        // Find Nearest
        GameObject nearestObj = null;
        foreach (Transform child in Grid.transform)
        {
            RectTransform rt = child.GetComponent<RectTransform>();
            if (rt == null)
            {
                continue;
            }
            // The first child with a RectTransform is the default choice and is not tested itself.
            if (nearestObj == null)
            {
                nearestObj = child.gameObject;
                continue;
            }
            // Distance from the child's left edge to its pivot, for example 100 for width 200 and
            // pivot 0.5.
            float cpx = rt.pivot.x * rt.rect.width;
            // Each later child with a negative value replaces the choice, so the result is the
            // last such child. Example: Grid -300, child 500, cpx 100, viewport 400 gives -300 +
            // 500 - 100 - 200 = -100, so that child is chosen.
            float pos = Grid.anchoredPosition.x + rt.anchoredPosition.x - cpx - rtScrollRect.rect.width * 0.5f;
            if (pos < 0)
            {
                nearestObj = child.gameObject;
            }
        }
        return nearestObj;
    }

    // CalcCenterPos
    public bool CalcCenterPos(GameObject obj, out Vector2 pos)
    {
        pos = Vector2.zero;
        if (obj == null)
        {
            return false;
        }
        if (Grid == null)
        {
            return false;
        }
        if (obj.transform.parent != Grid.transform)
        {
            return false;
        }
        // RectTransform
        RectTransform rtScrollRect = GetComponent<RectTransform>();
        if (rtScrollRect == null)
        {
            return false;
        }
        RectTransform rt = obj.GetComponent<RectTransform>();
        if (rt == null)
        {
            return false;
        }
        // ForceRebuild
        LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(Grid.GetComponent<RectTransform>());

        float cpx      = rt.pivot.x * rt.rect.width;
        pos            = Grid.anchoredPosition;
        // Grid x that puts the child's centre at the viewport centre. Example with viewport 400,
        // child x 500, width 200 and pivot 0.5: 200 - 500 + 100 - 100 = -300. The y value keeps
        // the Grid's current one.
        pos.x          = rtScrollRect.rect.width * 0.5f - rt.anchoredPosition.x + cpx - rt.rect.width * 0.5f; 
        if (Clamp)
        {
            // With viewport 400 and Grid 1000 the range is -600 to 0. If the Grid is narrower than
            // the viewport, the lower bound is positive and is applied last, so it wins.
            if (pos.x > 0)
            {
                pos.x = 0;
            }
            if (pos.x < rtScrollRect.rect.width - Grid.rect.width)
            {
                pos.x = rtScrollRect.rect.width - Grid.rect.width;
            }
        }
        // Stops any snap in progress; OnEndDrag sets Move again after this returns.
        Move = false;
        return true;
    }

    // SetCenter
    public void SetCenter(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }
        if (Grid == null)
        {
            return;
        }
        if (obj.transform.parent != Grid.transform)
        {
            return;
        }
        Vector2 pos;
        if (!CalcCenterPos(obj, out pos))
        {
            return;
        }
        // Jumps immediately, with no easing.
        Grid.anchoredPosition = pos;
    }
}
