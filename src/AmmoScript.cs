/*
 * Custom UI layout group that places its children in a square grid of fixed-size cells, filling
 * each row left to right before moving down. It also holds references to two ammo Text fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class AmmoScript : LayoutGroup
{
    public int rows;
    public int colums;

    public Vector2 cellSize;

    public Text loadedAmmoText;
    public Text availableAmmoText;

    public override void CalculateLayoutInputVertical()
    {
        base.CalculateLayoutInputHorizontal();
 

        // Example: 5 children give a square root of 2.24, so a 3 by 3 grid, and child 4 lands at
        // row 1, column 1.
        float squareRoot = Mathf.Sqrt(transform.childCount);

        rows = Mathf.CeilToInt(squareRoot);
        colums = Mathf.CeilToInt(squareRoot);

        int columCount = 0;
        int rowCount = 0;

        for (int i = 0; i < rectChildren.Count; i++)
        {
            rowCount = i / colums;
            columCount = i % colums;

            var item = rectChildren[i];

            var xPos = (cellSize.x * columCount);
            var yPos = (cellSize.y * rowCount);

            SetChildAlongAxis(item, 0, xPos, cellSize.x);
            SetChildAlongAxis(item, 1, yPos, cellSize.y);
        }
    }

    public override void SetLayoutHorizontal()
    {

    }

    public override void SetLayoutVertical()
    {

    }


}
