/*
 * Finds groups of overlapping image elements in a layout and replaces each group with one merged
 * PNG element. RenderElements visits every item, and GetIntersectingElements seeds a group from a
 * LayoutItem2. ExpandGroup then grows the group by repeatedly querying the layout for items that
 * touch the group's slightly inflated union bounds. MergeToImage draws each member's image data
 * onto one bitmap, offset from the group's top-left point found by GetOrigin. The merged elements
 * are gathered in a separate layout and added only after the pass, while DetachAll is called on
 * each group.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System.Drawing;
using System.IO;

internal class ElementRasterizer
{
    /// <summary>
    /// Margin added on every side of a group's union bounds, so elements up to 2 units apart are
    /// grouped even if they do not overlap.
    /// </summary>
    private const float Expansion = 2f;

    #region 编辑表边线 预处理
    /// <summary>
    /// 将相互重叠的元素合并为一张图片
    /// </summary>
    internal static void RenderElements(TextFlowLayout elements)
    {
        TextFlowLayout newElements = new TextFlowLayout();
        foreach (ItemLocation item in elements)
        {
            RectangleF bounds = item.get_Item().Bounds();
            // Items with empty bounds never start a group.
            if (bounds.IsEmpty)
            {
                continue;
            }
            ElementCollection3 group = GetIntersectingElements(item, elements);
            if (group.Count() <= 1)
            {
                continue;
            }
            LayoutItem2 graphicView = MergeToImage(group);
            newElements.Add(graphicView);
            group.DetachAll();
        }
        elements.ApplyNested();
        elements.AddElements(newElements);
    }

    /// <summary>
    /// 找出所有相交的元素
    /// </summary>
    private static ElementCollection3 GetIntersectingElements(ItemLocation element, TextFlowLayout elements)
    {
        ElementCollection3 group = new ElementCollection3();
        LayoutItem2 pev = element.get_Item() as LayoutItem2;
        if (pev == null)
        {
            // Only a LayoutItem2 can seed a group; any other item yields an empty group, which the
            // caller's Count check skips.
            return group;
        }
        group.Add(element);
        ExpandGroup(group, elements);
        return group;
    }

    private static void ExpandGroup(ElementCollection3 group, TextFlowLayout elements)
    {
        RectangleF bounds = RectangleF.Inflate(group.GetUnionBounds(), Expansion, Expansion);
        // Setting X or Y to 0 keeps the width and height, so the box moves rather than shrinks: X
        // -1 with width 14 becomes X 0 with width 14.
        if (bounds.X < 0f)
        {
            bounds.X = 0f;
        }
        if (bounds.Y < 0f)
        {
            bounds.Y = 0f;
        }
        ElementCollection3 found = elements.FilterIntersecting(bounds, false);
        // Recurses while AddMissingFrom returns true, and each pass uses the enlarged union, so a
        // chain A–B–C is gathered even when A and C do not touch.
        if (group.AddMissingFrom(found))
        {
            ExpandGroup(group, elements);
        }
    }
    #endregion

    #region TC提取图片元素转化部分
    private static LayoutItem2 MergeToImage(ElementCollection3 elements)
    {
        RectangleF bounds = elements.GetUnionBounds();
        PointF pointF = GetOrigin(elements);
        // Sizes are truncated to int with a floor of 10 pixels, so a 4.7 by 30.2 union gives a 10
        // by 30 bitmap.
        Bitmap bitmap = new Bitmap(System.Math.Max((int)bounds.Width, 10), System.Math.Max((int)bounds.Height, 10));
        // Giving both this bitmap and each source image 1 dpi makes DrawImage place the sources
        // pixel for pixel, without DPI scaling.
        bitmap.SetResolution(1, 1);
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
            foreach (ItemLocation item in elements)
            {
                LayoutItem2 graphicView = item.get_Item() as LayoutItem2;
                if (graphicView == null) continue;

                Bitmap image = new Bitmap(new MemoryStream(graphicView.GetData()));
                image.SetResolution(1, 1);
                graphics.DrawImage(image, (float)System.Math.Floor(graphicView.IsActive().X - pointF.X) * 1, (float)System.Math.Floor(graphicView.IsActive().Y - pointF.Y) * 1);
            }
        }
        MemoryStream memoryStream = new MemoryStream();
        bitmap.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
        return new LayoutItem2(new EmbeddedImage(pointF, new SizeF(bounds.Size.Width * 1, bounds.Size.Height * 1), memoryStream.ToArray()));
    }

    /// <summary>
    /// 找到元素最左边，最上面的点，用作横纵坐标的原点
    /// </summary>
    private static PointF GetOrigin(ElementCollection3 elements)
    {
        // Sorting reorders the shared collection, so MergeToImage later draws members in this
        // sorted order, with later members painted over earlier ones. X and Y minimums are taken
        // separately, so points (5,2) and (3,8) give an origin of (3,2).
        elements.ApplySort(PageElementSortDimensionEnum.Default);

        PointF sourcePoint = elements.GetAt(0).get_Item().IsActive();

        foreach (ItemLocation element in elements)
        {
            if (sourcePoint.X > element.get_Item().IsActive().X)
            {
                sourcePoint.X = element.get_Item().IsActive().X;
            }
            if (sourcePoint.Y > element.get_Item().IsActive().Y)
            {
                sourcePoint.Y = element.get_Item().IsActive().Y;
            }
        }
        return sourcePoint;
    }
    #endregion
}
