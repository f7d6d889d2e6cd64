/*
 * Collapses clusters of overlapping or nearly touching layout elements in a flow into single
 * composite PNG images. RenderPages seeds a group from each item with non-empty bounds.
 * ExpandGroup grows that group with whatever intersects its bounds padded by 2 units, and
 * MergeImages paints every member's image data onto one bitmap anchored at the corner GetTopLeft
 * computes. When the loop ends, the flow is cleared and refilled with those composites only.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal class PageRenderer2
{
    private const float Margin = 2f;

    internal static void RenderPages(DocumentFlow flow)
    {
        DocumentFlow merged = new DocumentFlow();
        foreach (Item item in flow)
        {
            if (item.GetElement().GetBounds().IsEmpty)
            {
                continue;
            }
            ElementGroup group = CreateGroup(item, flow);
            if (group.Count() > 1)
            {
                LayoutElement image = MergeImages(group);
                merged.Add(image);
                group.MarkMerged();
            }
        }

        // Replacing the contents after the loop leaves the flow unchanged while it is being
        // enumerated; only groups of two or more items put an entry into merged.
        flow.Clear();
        flow.AddRange(merged);
    }

    private static ElementGroup CreateGroup(Item item, DocumentFlow flow)
    {
        ElementGroup group = new ElementGroup();
        LayoutElement element = item.GetElement() as LayoutElement;
        if (element == null)
            return group;
        group.Add(item);
        ExpandGroup(group, flow);
        return group;
    }

    private static void ExpandGroup(ElementGroup group, DocumentFlow flow)
    {
        bool expanding = true;
        while (expanding)
        {
            // Padding by 2 on every side lets elements up to 2 units apart join the group, and
            // negative corners are clamped to 0, so a group at X=1 searches from 0 rather than -1.
            // The recursive call followed by break repeats this until Merge returns false.
            RectangleF rectangleF = RectangleF.Inflate(group.GetBounds(), 2f, 2f);
            if ((double) rectangleF.X < 0.0)
                rectangleF.X = 0.0f;
            if ((double) rectangleF.Y < 0.0)
                rectangleF.Y = 0.0f;
            if (!group.Merge(flow.FindIntersecting(rectangleF, false)))
            {
                expanding = false;
            }
            else
            {
                PageRenderer2.ExpandGroup(group, flow);
                break;
            }
        }
    }

    private static LayoutElement MergeImages(ElementGroup group)
    {
        RectangleF rectangleF = group.GetBounds();
        PointF origin = PageRenderer2.GetTopLeft(group);
        // Each bitmap side is at least 10 pixels, but the returned element keeps the unclamped
        // group size.
        Bitmap bitmap = new Bitmap((int)Math.Max(rectangleF.Width, 10f), (int)Math.Max(rectangleF.Height, 10f));
        bitmap.SetResolution(1f, 1f);
        using (Graphics graphics = Graphics.FromImage((Image) bitmap)) {
            LayoutElement element = null;
            foreach (Item item in group) {
                element = item.GetElement() as LayoutElement;
                if (element != null) {
                    Bitmap bitmap1 = new Bitmap((Stream) new MemoryStream(element.GetData()));
                    bitmap1.SetResolution(1f, 1f);
                    // Offsets are floored, so an element at X=12.7 with origin X=10 is drawn at
                    // pixel column 2.
                    graphics.DrawImage((Image) bitmap1, (float) Math.Floor((double) (element.GetLocation().X - origin.X)) * 1f, (float) Math.Floor((double) (element.GetLocation().Y - origin.Y)) * 1f);
                }
            }
        }
        MemoryStream memoryStream = new MemoryStream();
        bitmap.Save((Stream) memoryStream, ImageFormat.Png);
        return new LayoutElement(new PaperImage(origin, new SizeF((float) rectangleF.Size.Width * 1f, (float) rectangleF.Size.Height * 1f), memoryStream.ToArray()));
    }

    private static PointF GetTopLeft(ElementGroup group)
    {
        group.Sort(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Default);
        PointF origin = group.GetAt(0).GetElement().GetLocation();
        // X and Y minima are taken independently, so locations (5,20) and (8,3) give (5,3), which
        // need not be any element's own corner.
        foreach (Item item in group) {
            if ((double) origin.X > (double) item.GetElement().GetLocation().X)
                origin.X = item.GetElement().GetLocation().X;
            if ((double) origin.Y > (double) item.GetElement().GetLocation().Y)
                origin.Y = item.GetElement().GetLocation().Y;
        }
        return origin;
    }
}
