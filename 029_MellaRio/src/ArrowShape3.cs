/*
 * Builds a closed eight-vertex polygon path for a block arrow with a notched tail, fitted to the
 * given rectangle. Up to two adjust values on the element set the head length and the shaft
 * thickness. When a value is missing, fixed fractions of the width and height are used instead.
 * The element's arua value decides whether the tip sits on the right or the left edge.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

#pragma warning disable 1591
internal class ArrowShape3 : ElementRenderer
{
    internal ArrowShape3(Canvas _shape, float _left, float _top, DiagramShape _geometry) : 
            base(_shape, _left, _top, _geometry)
    {
    }

    /// <summary>
    /// Generates the notched block arrow GraphicsPath.
    /// </summary>
    /// <param name="rect">Shape's bounds.</param>
    /// <returns>GraphicsPath.</returns>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF rect)
    {
        GraphicsPath path = new GraphicsPath();
        float left = rect.X, top = rect.Y, width = rect.Width, height = rect.Height, shaft = 0, notch = 0, head = 0;

        PointF[] points = new PointF[8];
        // With two adjust values, the first sets the head length and the second sets the shaft
        // thickness. For example, a first value of 16200 gives head = width * 5400 / 21600, a
        // quarter of the width. A second value of 2700 gives shaft = height * 8100 / 10800, three
        // quarters of the height.
        if (this.element.arum.aedg.Count == 2)
        {
            head = width * (Convert.ToSingle(21600 - ((ShapeProperty)this.element.arum.aedg[0]).vpu()) / 21600f);
            shaft = height * Convert.ToSingle(10800 - ((ShapeProperty)this.element.arum.aedg[1]).vpu()) / 10800f;
        }
        else if (this.element.arum.aedg.Count == 1)
        {
            // A single value is used as the head length when its vpv() is 327, and as the shaft
            // thickness otherwise. The other dimension keeps its default fraction.
            if (((ShapeProperty)this.element.arum.aedg[0]).vpv() == 327)
            {
                head = width * (Convert.ToSingle(21600 - ((ShapeProperty)this.element.arum.aedg[0]).vpu()) / 21600f);
                shaft = height * 0.46666667f;
            }
            else
            {
                head = width * 0.23333333f;
                shaft = height * Convert.ToSingle(10800 - ((ShapeProperty)this.element.arum.aedg[0]).vpu()) / 10800f;
            }
        }
        else
        {
            head = width * 0.23333333f;
            shaft = height * 0.46666667f;
        }
        // margin is the gap above and below the shaft. notch is sized so that the notch edges run
        // parallel to the head edges, since both move head across per half the height down. With
        // width 100, height 60 and the defaults, shaft is 28, margin is 16 and notch is 14 / 30 *
        // 23.33, about 10.89.
        float margin = (height - shaft) / 2;
        notch = shaft / 2 / (margin + shaft / 2) * head;
        // Values 1 and 2 put the tip at the right edge. Values 3 and 4 mirror every x coordinate
        // so the tip sits at the left edge.
        switch (this.element.arua)
        {
            case 1:
            case 2:
                points[0] = new PointF(left, top + margin);
                points[1] = new PointF(left + width - head, top + margin);
                points[2] = new PointF(left + width - head, top);
                points[3] = new PointF(left + width, top + height / 2);
                points[4] = new PointF(left + width - head, top + height);
                points[5] = new PointF(left + width - head, top + height - margin);
                points[6] = new PointF(left, top + height - margin);
                // The last vertex is the notch point at mid-height. AddPolygon closes the figure
                // back to the first vertex.
                points[7] = new PointF(left + notch, top + margin + shaft / 2);
                break;
            case 3:
            case 4:
                points[0] = new PointF(left + width, top + margin);
                points[1] = new PointF(left + head, top + margin);
                points[2] = new PointF(left + head, top);
                points[3] = new PointF(left, top + height / 2);
                points[4] = new PointF(left + head, top + height);
                points[5] = new PointF(left + head, top + height - margin);
                points[6] = new PointF(left + width, top + height - margin);
                points[7] = new PointF(left + width - notch, top + margin + shaft / 2);
                break;
        }

        path.AddPolygon(points);
        return path;
    }
}
