using System;
using UnityEngine;

/// <summary>
/// Lays the letter pool out in one row: the last n children get equal square cells, centred.
/// The layout runs on the next Update, after the caller has added the n letters.
/// </summary>
public class CellSizeFitter : MonoBehaviour
{
    public float width = 640;
    public float spacing = 8;
    public float maxCellSize = 90;
    private int cellNum;
    private bool dirty;

    public void SetCellNum(int n)
    {
        cellNum = n;
        dirty = true;
    }

    void Update()
    {
        if (!dirty || transform.childCount < cellNum)
        {
            return;
        }
        dirty = false;
        float size = Math.Min(maxCellSize, (width - spacing * (cellNum - 1)) / cellNum);
        // Letters just destroyed may still be listed before the new ones.
        int first = transform.childCount - cellNum;
        for (int i = 0; i < cellNum; i++)
        {
            RectTransform cell = transform.GetChild(first + i).GetComponent<RectTransform>();
            cell.sizeDelta = Vector2.one * size;
            cell.anchoredPosition = new Vector2((i - (cellNum - 1) / 2f) * (size + spacing), 0);
        }
    }
}
