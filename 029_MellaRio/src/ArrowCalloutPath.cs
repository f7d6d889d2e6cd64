/*
 * Builds an eighteen-point polygon: a band across the full width, with a vertical shaft through
 * its middle that ends in an arrowhead at the top and another at the bottom. Four sizes shape it.
 * Each size comes from an adjustment item with an id from 327 to 330, read as a value in 1/21600
 * of the width or height, or takes a default. CreatePath chooses how to read the items from their
 * count and id order, and passes pairs and triples it cannot match to ReadAdjustmentsByCode. It
 * then places every point from the four sizes.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

class ArrowCalloutPath : ElementRenderer
{
    internal ArrowCalloutPath(Canvas A_0, float A_1, float A_2, DiagramShape A_3) : base(A_0, A_1, A_2, A_3)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF A_0)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        float num = 0f;
        float num2 = 0f;
        float num5 = 0f;
        float num6 = 0f;
        float num7 = 0f;
        float num8 = 0f;
        PointF[] array = new PointF[18];
        // The roles of the sizes: num5 (id 327) is the distance of the band edges from the top and
        // bottom. num6 (328) is the inset of the arrowhead corners from the sides. num (329) is
        // the distance of the arrowhead bases from the top and bottom. num2 (330) is the inset of
        // the shaft sides from the left and right.
        int count = element.Adjustments.Items.Count;
        switch (count)
        {
            case 1:
                // With a single item, ids 327, 328 and 329 each set their own size. Any other id,
                // not only 330, reaches the last branch and sets num2. The other three sizes keep
                // their defaults.
                if (((ShapeProperty)element.Adjustments.Items[0]).GetPropertyId() == 327)
                {
                    num5 = A_0.Height * (Convert.ToSingle(((ShapeProperty)element.Adjustments.Items[0]).GetValue()) / 21600f);
                    num6 = A_0.Width * 5200f / 21600f;
                    num = A_0.Height * 2630f / 21600f;
                    num2 = A_0.Width * 8193f / 21600f;
                }
                else if (((ShapeProperty)element.Adjustments.Items[0]).GetPropertyId() == 328)
                {
                    // 0.25462964 equals 5500 / 21600, which puts the band default on the same
                    // scale as the other three defaults.
                    num5 = A_0.Height * 0.25462964f;
                    num6 = A_0.Width * Convert.ToSingle(((ShapeProperty)element.Adjustments.Items[0]).GetValue()) / 21600f;
                    num = A_0.Height * 2630f / 21600f;
                    num2 = A_0.Width * 8193f / 21600f;
                }
                else if (((ShapeProperty)element.Adjustments.Items[0]).GetPropertyId() == 329)
                {
                    num5 = A_0.Height * 0.25462964f;
                    num6 = A_0.Width * 5200f / 21600f;
                    num = A_0.Height * Convert.ToSingle(((ShapeProperty)element.Adjustments.Items[0]).GetValue()) / 21600f;
                    num2 = A_0.Width * 8193f / 21600f;
                }
                else
                {
                    num5 = A_0.Height * 0.25462964f;
                    num6 = A_0.Width * 5200f / 21600f;
                    num = A_0.Height * 2630f / 21600f;
                    num2 = A_0.Width * Convert.ToSingle(((ShapeProperty)element.Adjustments.Items[0]).GetValue()) / 21600f;
                }
                break;
            // A pair in ascending id order is matched directly. Any other pair is read by id, and
            // sizes not found keep their defaults.
            case 2:
                // Each branch gives positions 0 and 1 to the sizes of the two ids it matched and
                // leaves the other two sizes at their defaults.
                if (((ShapeProperty)element.Adjustments.Items[0]).GetPropertyId() == 327 && ((ShapeProperty)element.Adjustments.Items[1]).GetPropertyId() == 328)
                {
                    num5 = A_0.Height * (Convert.ToSingle(((ShapeProperty)element.Adjustments.Items[0]).GetValue()) / 21600f);
                    num6 = A_0.Width * Convert.ToSingle(((ShapeProperty)element.Adjustments.Items[1]).GetValue()) / 21600f;
                    num = A_0.Height * 2630f / 21600f;
                    num2 = A_0.Width * 8193f / 21600f;
                }
                else if (((ShapeProperty)element.Adjustments.Items[0]).GetPropertyId() == 327 && ((ShapeProperty)element.Adjustments.Items[1]).GetPropertyId() == 329)
                {
                    num5 = A_0.Height * (Convert.ToSingle(((ShapeProperty)element.Adjustments.Items[0]).GetValue()) / 21600f);
                    num6 = A_0.Width * 5200f / 21600f;
                    num = A_0.Height * Convert.ToSingle(((ShapeProperty)element.Adjustments.Items[1]).GetValue()) / 21600f;
                    num2 = A_0.Width * 8193f / 21600f;
                }
                else if (((ShapeProperty)element.Adjustments.Items[0]).GetPropertyId() == 327 && ((ShapeProperty)element.Adjustments.Items[1]).GetPropertyId() == 330)
                {
                    num5 = A_0.Height * (Convert.ToSingle(((ShapeProperty)element.Adjustments.Items[0]).GetValue()) / 21600f);
                    num6 = A_0.Width * 5200f / 21600f;
                    num = A_0.Height * 2630f / 21600f;
                    num2 = A_0.Width * Convert.ToSingle(((ShapeProperty)element.Adjustments.Items[1]).GetValue()) / 21600f;
                }
                else if (((ShapeProperty)element.Adjustments.Items[0]).GetPropertyId() == 328 && ((ShapeProperty)element.Adjustments.Items[1]).GetPropertyId() == 329)
                {
                    num5 = A_0.Height * 0.25462964f;
                    num6 = A_0.Width * Convert.ToSingle(((ShapeProperty)element.Adjustments.Items[0]).GetValue()) / 21600f;
                    num = A_0.Height * Convert.ToSingle(((ShapeProperty)element.Adjustments.Items[1]).GetValue()) / 21600f;
                    num2 = A_0.Width * 8193f / 21600f;
                }
                else if (((ShapeProperty)element.Adjustments.Items[0]).GetPropertyId() == 328 && ((ShapeProperty)element.Adjustments.Items[1]).GetPropertyId() == 330)
                {
                    num5 = A_0.Height * 0.25462964f;
                    num6 = A_0.Width * Convert.ToSingle(((ShapeProperty)element.Adjustments.Items[0]).GetValue()) / 21600f;
                    num = A_0.Height * 2630f / 21600f;
                    num2 = A_0.Width * Convert.ToSingle(((ShapeProperty)element.Adjustments.Items[1]).GetValue()) / 21600f;
                }
                else if (((ShapeProperty)element.Adjustments.Items[0]).GetPropertyId() == 329 && ((ShapeProperty)element.Adjustments.Items[1]).GetPropertyId() == 330)
                {
                    num5 = A_0.Height * 0.25462964f;
                    num6 = A_0.Width * 5200f / 21600f;
                    num = A_0.Height * Convert.ToSingle(((ShapeProperty)element.Adjustments.Items[0]).GetValue()) / 21600f;
                    num2 = A_0.Width * Convert.ToSingle(((ShapeProperty)element.Adjustments.Items[1]).GetValue()) / 21600f;
                }
                else
                {
                    // Reached when the pair is descending, repeats an id, or holds an id outside
                    // 327 to 330.
                    ReadAdjustmentsByCode(A_0, ref num5, ref num6, ref num, ref num2);
                }
                break;
            // These four ascending triples are matched directly. Any other triple is read by id,
            // and sizes not found keep their defaults.
            case 3:
                // In each matched triple, the value at each position goes to the size of the id
                // matched there, and the size that is not named keeps its default.
                if (((ShapeProperty)element.Adjustments.Items[0]).GetPropertyId() == 327 && ((ShapeProperty)element.Adjustments.Items[1]).GetPropertyId() == 328 && ((ShapeProperty)element.Adjustments.Items[2]).GetPropertyId() == 329)
                {
                    num5 = A_0.Height * (Convert.ToSingle(((ShapeProperty)element.Adjustments.Items[0]).GetValue()) / 21600f);
                    num6 = A_0.Width * Convert.ToSingle(((ShapeProperty)element.Adjustments.Items[1]).GetValue()) / 21600f;
                    num = A_0.Height * Convert.ToSingle(((ShapeProperty)element.Adjustments.Items[2]).GetValue()) / 21600f;
                    num2 = A_0.Width * 8193f / 21600f;
                }
                else if (((ShapeProperty)element.Adjustments.Items[0]).GetPropertyId() == 327 && ((ShapeProperty)element.Adjustments.Items[1]).GetPropertyId() == 329 && ((ShapeProperty)element.Adjustments.Items[2]).GetPropertyId() == 330)
                {
                    num5 = A_0.Height * (Convert.ToSingle(((ShapeProperty)element.Adjustments.Items[0]).GetValue()) / 21600f);
                    num6 = A_0.Width * 5200f / 21600f;
                    num = A_0.Height * Convert.ToSingle(((ShapeProperty)element.Adjustments.Items[1]).GetValue()) / 21600f;
                    num2 = A_0.Width * Convert.ToSingle(((ShapeProperty)element.Adjustments.Items[2]).GetValue()) / 21600f;
                }
                else if (((ShapeProperty)element.Adjustments.Items[0]).GetPropertyId() == 328 && ((ShapeProperty)element.Adjustments.Items[1]).GetPropertyId() == 329 && ((ShapeProperty)element.Adjustments.Items[2]).GetPropertyId() == 330)
                {
                    num5 = A_0.Height * 0.25462964f;
                    num6 = A_0.Width * Convert.ToSingle(((ShapeProperty)element.Adjustments.Items[0]).GetValue()) / 21600f;
                    num = A_0.Height * Convert.ToSingle(((ShapeProperty)element.Adjustments.Items[1]).GetValue()) / 21600f;
                    num2 = A_0.Width * Convert.ToSingle(((ShapeProperty)element.Adjustments.Items[2]).GetValue()) / 21600f;
                }
                else if (((ShapeProperty)element.Adjustments.Items[0]).GetPropertyId() == 327 && ((ShapeProperty)element.Adjustments.Items[1]).GetPropertyId() == 328 && ((ShapeProperty)element.Adjustments.Items[2]).GetPropertyId() == 330)
                {
                    num5 = A_0.Height * (Convert.ToSingle(((ShapeProperty)element.Adjustments.Items[0]).GetValue()) / 21600f);
                    num6 = A_0.Width * Convert.ToSingle(((ShapeProperty)element.Adjustments.Items[1]).GetValue()) / 21600f;
                    num = A_0.Height * 2630f / 21600f;
                    num2 = A_0.Width * Convert.ToSingle(((ShapeProperty)element.Adjustments.Items[2]).GetValue()) / 21600f;
                }
                else
                {
                    ReadAdjustmentsByCode(A_0, ref num5, ref num6, ref num, ref num2);
                }
                break;
            // With four items, the values are taken by position as 327, 328, 329 and 330, and
            // their ids are not checked.
            case 4:
                num5 = A_0.Height * (Convert.ToSingle(((ShapeProperty)element.Adjustments.Items[0]).GetValue()) / 21600f);
                num6 = A_0.Width * Convert.ToSingle(((ShapeProperty)element.Adjustments.Items[1]).GetValue()) / 21600f;
                num = A_0.Height * Convert.ToSingle(((ShapeProperty)element.Adjustments.Items[2]).GetValue()) / 21600f;
                num2 = A_0.Width * Convert.ToSingle(((ShapeProperty)element.Adjustments.Items[3]).GetValue()) / 21600f;
                break;
            // No items, or more than four, gives every default. For a 216 by 216 bound: num5 = 55,
            // num6 = 52, num = 26.3 and num2 = 81.93.
            default:
                num5 = A_0.Height * 0.25462964f;
                num6 = A_0.Width * 5200f / 21600f;
                num = A_0.Height * 2630f / 21600f;
                num2 = A_0.Width * 8193f / 21600f;
                break;
        }
        // num8 is the shaft width, the full width minus num2 on each side. With the defaults
        // above: 216 - 2 * 81.93 = 52.14.
        num8 = A_0.Width - num2 * 2f;
        // num7 is used only in points 11 and 12. There, num6 + num7 - num8 / 2 reduces to num2,
        // the left side of the shaft.
        num7 = A_0.Width / 2f - num6;
        float num9 = num;
        // num10 is the height of the band between the two num5 insets; in the example, 216 - 2 *
        // 55 = 106.
        float num10 = A_0.Height - num5 * 2f;
        // The points go clockwise from the top tip and down the right side, then from the bottom
        // tip back up the left side. num5 + num10 + num5 - num9 equals Height - num9, the y of the
        // lower arrowhead base. With the defaults, the upper base lies at y 26.3 and spans x 52 to
        // 164.
        array[0] = new PointF(A_0.X + A_0.Width / 2f, A_0.Y);
        array[1] = new PointF(A_0.X + A_0.Width - num6, A_0.Y + num9);
        array[2] = new PointF(A_0.X + A_0.Width / 2f + num8 / 2f, A_0.Y + num9);
        array[3] = new PointF(A_0.X + A_0.Width / 2f + num8 / 2f, A_0.Y + num5);
        array[4] = new PointF(A_0.X + A_0.Width, A_0.Y + num5);
        array[5] = new PointF(A_0.X + A_0.Width, A_0.Y + num5 + num10);
        array[6] = new PointF(A_0.X + A_0.Width / 2f + num8 / 2f, A_0.Y + num5 + num10);
        array[7] = new PointF(A_0.X + A_0.Width / 2f + num8 / 2f, A_0.Y + num5 + num10 + num5 - num9);
        array[8] = new PointF(A_0.X + A_0.Width - num6, A_0.Y + num5 + num10 + num5 - num9);
        array[9] = new PointF(A_0.X + A_0.Width / 2f, A_0.Y + A_0.Height);
        array[10] = new PointF(A_0.X + num6, A_0.Y + num5 + num10 + num5 - num9);
        array[11] = new PointF(A_0.X + num6 + num7 - num8 / 2f, A_0.Y + num5 + num10 + num5 - num9);
        array[12] = new PointF(A_0.X + num6 + num7 - num8 / 2f, A_0.Y + num5 + num10);
        array[13] = new PointF(A_0.X, A_0.Y + num5 + num10);
        array[14] = new PointF(A_0.X, A_0.Y + num5);
        array[15] = new PointF(A_0.X + num2, A_0.Y + num5);
        array[16] = new PointF(A_0.X + num2, A_0.Y + num9);
        array[17] = new PointF(A_0.X + num6, A_0.Y + num9);
        // AddPolygon closes the figure from point 17 back to the top tip.
        graphicsPath.AddPolygon(array);
        return graphicsPath;
    }

    /// <summary>
    /// Starts every size at its default and then reads each value by its id, so values in any
    /// order, or mixed with other ids, still give a shape.
    /// </summary>
    private void ReadAdjustmentsByCode(RectangleF A_0, ref float num5, ref float num6, ref float num, ref float num2)
    {
        // Setting the defaults first keeps every size defined when its id is missing.
        num5 = A_0.Height * 0.25462964f;
        num6 = A_0.Width * 5200f / 21600f;
        num = A_0.Height * 2630f / 21600f;
        num2 = A_0.Width * 8193f / 21600f;
        foreach (ShapeProperty property in element.Adjustments.Items)
        {
            // When an id repeats, the later item wins. Ids outside 327 to 330 are skipped.
            if (property.GetPropertyId() == 327)
                num5 = A_0.Height * (Convert.ToSingle(property.GetValue()) / 21600f);
            else if (property.GetPropertyId() == 328)
                num6 = A_0.Width * Convert.ToSingle(property.GetValue()) / 21600f;
            else if (property.GetPropertyId() == 329)
                num = A_0.Height * Convert.ToSingle(property.GetValue()) / 21600f;
            else if (property.GetPropertyId() == 330)
                num2 = A_0.Width * Convert.ToSingle(property.GetValue()) / 21600f;
        }
    }
}
