/*
 * Lays out cells along one axis without a layout component. SetTotalCount sizes this RectTransform
 * to fit a number of cells. UpdateLayout places each active child without "touch" in its name at
 * consecutive cell slots. Both use the same cell size and spacing, so a count equal to the placed
 * children fits them exactly.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIRollingListGrid : MonoBehaviour
{
    [SerializeField]
    protected GridLayoutGroup.Axis m_StartAxis;
    [SerializeField]
    protected Vector2 m_CellSize;
    [SerializeField]
    protected Vector2 m_Spacing;

    public GridLayoutGroup.Axis startAxis
    {
        get { return m_StartAxis; }
        set { m_StartAxis = value; }
    }

    public Vector2 cellSize
    {
        get { return m_CellSize; }
        set { m_CellSize = value; }
    }

    public Vector2 spacing
    {
        get { return m_Spacing; }
        set { m_Spacing = value; }
    }

    void Start() { }

    public void SetTotalCount(int cnt)
    {
        Vector2 size = Vector2.zero;

        if (m_StartAxis == GridLayoutGroup.Axis.Horizontal)
        {
            // Spacing falls only between cells: 3 cells of 100 with spacing 10 give 300 + 30 - 10
            // = 320. A count of 0 gives a size of minus the spacing.
            size.x = (cnt * m_CellSize.x) + (cnt * spacing.x) - spacing.x;
            size.y = m_CellSize.y;
        }
        else
        {
            size.y = (cnt * m_CellSize.y) + (cnt * spacing.y) - spacing.y;
            size.x = m_CellSize.x;
        }

        (transform as RectTransform).sizeDelta = size;
    }

    public void UpdateLayout()
    {
        int index = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            RectTransform l = transform.GetChild(i) as RectTransform;
            // Skipped children don't advance index, so inactive or "touch" children leave no gaps.
            if ((l != null) && (l.name.Contains("touch") == false) && (l.gameObject.activeInHierarchy))
            {
                l.anchoredPosition = Vector2.zero;
                l.sizeDelta = m_CellSize;
                Vector3 pos = Vector3.zero;
                if (m_StartAxis == GridLayoutGroup.Axis.Horizontal)
                {
                    pos.x = (l.sizeDelta.x * index) + (spacing.x * index);
                    l.anchoredPosition = pos;
                }
                else
                {
                    // Vertical slots step downward, so y grows more negative.
                    pos.y -= (l.sizeDelta.y * index) + (spacing.y * index);
                    l.anchoredPosition = pos;
                }
                index++;
            }
        }
    }
}
