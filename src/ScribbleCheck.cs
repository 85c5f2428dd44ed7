using UnityEngine;

/// <summary>
/// Measures how much of an area a scribble has covered, on a small grid of cells over the
/// area's rect (sizeDelta, centred on its position).
/// </summary>
public class ScribbleCheck
{
    private const int GRID = 10;
    private const float BRUSH_RADIUS = 60f;
    // Used when the area has no size, so the grid still covers something.
    private const float DEFAULT_SIZE = 400f;

    private bool[,] m_Cells = new bool[GRID, GRID];
    private int m_Count;

    /// <summary>
    /// Covered cells over all cells, 0..1.
    /// </summary>
    public float Progress
    {
        get { return (float)m_Count / (GRID * GRID); }
    }

    /// <summary>
    /// Marks the cells of area whose centres are within the brush radius of point.
    /// </summary>
    public void Paint(RectTransform area, Vector2 point)
    {
        float width = area.sizeDelta.x;
        float height = area.sizeDelta.y;
        if (width == 0 && height == 0)
        {
            width = DEFAULT_SIZE;
            height = DEFAULT_SIZE;
        }
        float left = area.position.x - width / 2;
        float bottom = area.position.y - height / 2;
        for (int x = 0; x < GRID; x++)
        {
            for (int y = 0; y < GRID; y++)
            {
                float dx = left + (x + 0.5f) * width / GRID - point.x;
                float dy = bottom + (y + 0.5f) * height / GRID - point.y;
                if (!m_Cells[x, y] && dx * dx + dy * dy <= BRUSH_RADIUS * BRUSH_RADIUS)
                {
                    m_Cells[x, y] = true;
                    m_Count++;
                }
            }
        }
    }
}
