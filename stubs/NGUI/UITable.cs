// Stand-in for NGUI's UITable: lays out its active children in rows of `columns` cells, sized by their widgets.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
    public int columns;
    public Vector2 padding = Vector2.zero;
    public bool repositionNow;

    void LateUpdate()
    {
        if (repositionNow) Reposition();
    }

    public void Reposition()
    {
        repositionNow = false;
        List<Transform> cells = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject.activeSelf) cells.Add(child);
        }
        int perRow = columns > 0 ? columns : cells.Count;
        float x = 0f, y = 0f, rowHeight = 0f;
        for (int i = 0; i < cells.Count; i++)
        {
            if (i > 0 && i % perRow == 0)
            {
                x = 0f;
                y -= rowHeight + padding.y * 2f;
                rowHeight = 0f;
            }
            Vector2 size = CellSize(cells[i]);
            cells[i].localPosition = new Vector3(x + padding.x, y - padding.y, cells[i].localPosition.z);
            // Each cell moves x on by its own width, so columns of unequal widths don't line up,
            // whereas NGUI's table sizes each column to its widest cell.
            x += size.x + padding.x * 2f;
            rowHeight = Mathf.Max(rowHeight, size.y);
        }
    }

    static Vector2 CellSize(Transform cell)
    {
        Vector2 size = Vector2.zero;
        foreach (UIWidget w in cell.GetComponentsInChildren<UIWidget>(true))
        {
            size.x = Mathf.Max(size.x, w.width);
            size.y = Mathf.Max(size.y, w.height);
        }
        return size;
    }
}
