/// <summary>
/// 表示一组依次横向排列的图形项。
/// </summary>
internal partial class ImageStrip
{
    /// <summary>
    /// Summed size of all appended items: the width grows by each item's width, and the height is
    /// the tallest item so far.
    /// </summary>
    System.Drawing.SizeF totalSize;
    /// <summary>
    /// Running x position where the next item starts, equal to the summed widths of the items
    /// already appended.
    /// </summary>
    float offset;

    internal ImageStrip()
    {
totalSize=System.Drawing.SizeF.Empty;
contents=new GraphicItemNode();
    }

    /// <summary>
    /// 包含所有已附加图形项的节点
    /// </summary>
    internal GraphicItemNode Content { get { return contents;} }

    internal System.Drawing.SizeF TotalSize { get { return totalSize;} }

    internal void AppendImage(GraphicItemNode item, System.Drawing.SizeF size)
    {
item.Render(new TransformMatrix());
item.Transform.akov(offset, 0);
contents.ihh(item);

offset += size.Width;

// Example: sizes 40x20 then 30x15 place the items at x 0 and 40 and give a total of 70x20.
totalSize = new System.Drawing.SizeF(offset, System.Math.Max(totalSize.Height, size.Height));
    }
}
