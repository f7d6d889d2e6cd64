/*
 * Lays out elements left to right in one row and tracks the total width and the tallest height.
 */
using System;
using System.Drawing;

internal class RowLayout
{
    private readonly LayoutElement2 shapes;
    private float width;
    private SizeF size = SizeF.Empty;

    internal RowLayout()
    {
        this.shapes = new LayoutElement2();
    }

    internal void AppendColumn(LayoutElement2 element, SizeF elementSize)
    {
        // Each element gets a fresh transform that is shifted by the width added so far. For
        // example, widths 30 and 20 place the second element at x = 30 and give a row size of 50
        // wide, as tall as the taller element.
        element.SetParentElement(new TransformMatrix2());
        element.Page().Translate(this.width, 0f);
        this.shapes.Add3(element);
        this.width += elementSize.Width;
        this.size = new SizeF(this.width, Math.Max(this.size.Height, elementSize.Height));
    }

    internal LayoutElement2 Shapes
    {
        get
        {
            return this.shapes;
        }
    }

    internal SizeF Size
    {
        get
        {
            return this.size;
        }
    }
}
