/*
 * Lays shapes out in one horizontal row, placing each at the running total of earlier widths and
 * tracking the row's overall size.
 */
using System;

using System.Windows;
using System.Windows.Media;

internal partial class ShapeRow
{
    private System.Drawing.SizeF size;
    private float offset;

    internal ShapeRow()
    {
        this.size = System.Drawing.SizeF.Empty;

        this.uds = new ChartSeriesElement();
    }

    internal ChartSeriesElement Shapes
    {
        get
        {
            return this.uds;
        }
    }

    internal System.Drawing.SizeF Size
    {
        get
        {
            return this.size;
        }
    }

    internal void AddShape(ChartSeriesElement shape, System.Drawing.SizeF shapeSize)
    {
        shape.Data = new TransformMatrix();

        // Each shape gets a fresh TransformMatrix and is then shifted by the width so far. For
        // example, widths 10 then 15 with heights 4 and 6 put the second shape at x 10 and leave
        // Size at 25 by 6.
        shape.Effect.ahbe(this.offset, 0f);
        this.uds.hvi(shape);

        this.offset += shapeSize.Width;

        this.size = new System.Drawing.SizeF(this.offset, Math.Max(this.size.Height, shapeSize.Height));
    }
}
