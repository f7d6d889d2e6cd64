/*
 * Builds a block-arrow outline as a closed path, with a centred stem and a triangular head
 * pointing up or down according to ile.acwe. Stem width and head length come from the adjustment
 * list ile.acwr.lop, read as parts of 100000, with defaults of 50000 when the list is absent or
 * empty. A zero or negative stem width can collapse the shape to a line figure or a bare triangle.
 * Coordinates are offset by ilg and ilh rather than by bounds.X and bounds.Y.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class StepPathShape : ShapeBase
{
    internal StepPathShape(Canvas context, float left, float top, ShapeStyle style)
        : base(context, left, top, style)
    {
    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        float stemWidth = 1f;
        float headOffset = 1f;
        PointF[] points = new PointF[7];
        GraphicsPath path = new GraphicsPath();
        float ratio;
        if (ile.acwr == null || ile.acwr.lop.Count <= 0)
        {
            stemWidth = bounds.Width * 0.5f;
            // ratio is at least 1, so headOffset works out to Height - adj * Width / 100000 on
            // tall bounds and Height - adj * Height / 100000 otherwise. For 100 by 200 bounds with
            // defaults, ratio is 2 and headOffset is 200 * 0.75 = 150, which leaves a 50-unit
            // head.
            ratio = bounds.Height > bounds.Width ? bounds.Height / bounds.Width : 1f;
            headOffset = bounds.Height * (1f - 50000f / (100000f * ratio));
        }
        else
        {
            // A missing lop[1] takes the default 50000 for the head.
            stemWidth = bounds.Width * Convert.ToSingle(ile.acwr.lop[0]) / 100000f;
            ratio = bounds.Height > bounds.Width ? bounds.Height / bounds.Width : 1f;
            headOffset = bounds.Height * (1f - (ile.acwr.lop.Count > 1 ? Convert.ToSingle(ile.acwr.lop[1]) : 50000f) / (100000f * ratio));
        }

        // With no stem, the result depends on headOffset. If it equals the height (a zero-length
        // head), the shape is a top edge with a centre line dropping from it. If it is zero or
        // below (the head takes the whole height), the shape is an upward triangle whatever
        // ile.acwe is. Any value in between goes on to the normal arrow with a zero-width stem.
        if (stemWidth <= 0f)
        {
            if (headOffset == bounds.Height)
            {
                points[0] = new PointF(ilg, ilh);
                points[1] = new PointF(ilg + bounds.Width / 2f, ilh);
                points[2] = new PointF(ilg + bounds.Width, ilh);
                points[3] = new PointF(ilg + bounds.Width / 2f, bounds.Height + ilh);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                path.AddLine(points[1], points[3]);
                return path;
            }
            if (headOffset <= 0f)
            {
                points[0] = new PointF(ilg + bounds.Width / 2f, ilh);
                points[1] = new PointF(ilg + bounds.Width, bounds.Height + ilh);
                points[2] = new PointF(ilg, bounds.Height + ilh);
                path.AddLine(points[0], points[1]);
                path.AddLine(points[1], points[2]);
                path.AddLine(points[2], points[0]);
                return path;
            }
        }

        // Values 1 and 4 give the same upward arrow, with the head base at Height - headOffset and
        // the stem running to the bottom. Values 2 and 3 give a downward arrow whose stem runs
        // from the top to headOffset and whose apex sits at the bottom centre. Any other value
        // leaves all seven points at (0, 0).
        switch (ile.acwe)
        {
        case 1:
            points[0] = new PointF(ilg, bounds.Height - headOffset + ilh);
            points[1] = new PointF(bounds.Width / 2f + ilg, ilh);
            points[2] = new PointF(bounds.Width + ilg, bounds.Height - headOffset + ilh);
            // The stem edges sit at (Width - stemWidth) / 2 and at that plus stemWidth. With Width
            // 100 and the default stem of 50, they fall at x = 25 and x = 75 before the ilg
            // offset.
            points[3] = new PointF((bounds.Width - stemWidth) / 2f + stemWidth + ilg, bounds.Height - headOffset + ilh);
            points[4] = new PointF((bounds.Width - stemWidth) / 2f + stemWidth + ilg, bounds.Height + ilh);
            points[5] = new PointF((bounds.Width - stemWidth) / 2f + ilg, bounds.Height + ilh);
            points[6] = new PointF((bounds.Width - stemWidth) / 2f + ilg, bounds.Height - headOffset + ilh);
            break;
        case 2:
        case 3:
            points[0] = new PointF(ilg + (bounds.Width - stemWidth) / 2f, ilh);
            points[1] = new PointF(ilg + (bounds.Width - stemWidth) / 2f + stemWidth, ilh);
            points[2] = new PointF(ilg + (bounds.Width - stemWidth) / 2f + stemWidth, headOffset + ilh);
            points[3] = new PointF(ilg + bounds.Width, headOffset + ilh);
            points[4] = new PointF(ilg + bounds.Width / 2f, bounds.Height + ilh);
            points[5] = new PointF(ilg, headOffset + ilh);
            points[6] = new PointF(ilg + (bounds.Width - stemWidth) / 2f, headOffset + ilh);
            break;
        case 4:
            points[0] = new PointF(ilg, bounds.Height - headOffset + ilh);
            points[1] = new PointF(ilg + bounds.Width / 2f, ilh);
            points[2] = new PointF(ilg + bounds.Width, bounds.Height - headOffset + ilh);
            points[3] = new PointF(ilg + (bounds.Width - stemWidth) / 2f + stemWidth, bounds.Height - headOffset + ilh);
            points[4] = new PointF(ilg + (bounds.Width - stemWidth) / 2f + stemWidth, bounds.Height + ilh);
            points[5] = new PointF(ilg + (bounds.Width - stemWidth) / 2f, bounds.Height + ilh);
            points[6] = new PointF(ilg + (bounds.Width - stemWidth) / 2f, bounds.Height - headOffset + ilh);
            break;
        }

        // The seven points are joined in order and then back to points[0], so each case lists them
        // as one walk around the outline.
        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[4]);
        path.AddLine(points[4], points[5]);
        path.AddLine(points[5], points[6]);
        path.AddLine(points[6], points[0]);
        path.CloseFigure();
        path.CloseFigure();
        return path;
    }
}
