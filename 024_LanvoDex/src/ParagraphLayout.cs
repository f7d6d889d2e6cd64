/*
 * Builds paragraph layouts from a page's element tree, either through a visitor or by direct
 * passes over the page's children. ContentRenderer walks the page via Accept. Visit(PageSizeItem)
 * pushes a root group, top-level groups and lines are attached to that root, and the root goes to
 * the writer when the page ends. The text constructor collects visible text runs with a non-zero
 * width and indexes their bounds in a LineBuilder. It then clears overlapping duplicate runs
 * before normalizing them. LayoutParagraph gathers page images, re-encoding any whose size is
 * negative so the flip is undone, and both direct passes put ElementStore's batch mode back to its
 * earlier setting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using LanvoDex.General.Paper.Word.Base;
using LanvoDex.General.Paper.Base;

internal partial class ParagraphLayout : ElementGroup
{
    internal ParagraphLayout()
    {
        this.enabled = true;
    }

    internal partial class ContentRenderer : ExportState
    {
        public ParagraphLayout Layout() { return layout; }
        public ContentWriter4 Writer() { return writer; }

        /// <summary>
        /// Each renderer owns a fresh layout, writer and stack, so one instance serves one page
        /// walk.
        /// </summary>
        public ContentRenderer()
        {
            layout = new ParagraphLayout();
            writer = new ContentWriter4();
            stack = new Stack();
        }

        public override void Visit(PageSizeItem page)
        {
            // The root carries an identity transform and stays at the bottom of the stack, which
            // is what the depth-1 checks below detect.
            LayoutElement2 element = new LayoutElement2();
            element.SetParentElement(new TransformMatrix2(1, 0, 0, 1, 0, 0));
            this.stack.Push(element);
        }

        public override void EndContainer(PageSizeItem page)
        {
            // Relies on every Visit(LayoutElement2) having been matched by EndGraphicsState, so
            // this pop returns the root pushed when the page opened.
            this.writer.Write(this.stack.Pop() as LayoutElement2);
        }

        public override void Visit(LayoutElement2 element)
        {
            // Only a group met directly under the page root is attached to it; nested groups are
            // pushed but not attached here.
            if (this.stack.Count == 1)
            {
                (this.stack.Peek() as LayoutElement2).Add3(element);
            }
            // Pushed in every case so the matching EndGraphicsState pops it and depth checks for
            // its children stay correct.
            this.stack.Push(element);
        }

        public override void EndGraphicsState(LayoutElement2 element)
        {
            this.stack.Pop();
        }

        public override void Visit(PaperImage image)
        {
            // index is shared with Visit(LineShape), so images and lines draw from one increasing
            // sequence: an image, a line, then an image get n+1, n+2, n+3.
            LayoutElement aCore = new LayoutElement(image, ++index);
            this.Layout().Add(aCore);
        }

        public override void Visit(LineShape line)
        {
            // Page-level lines also join the root group; every line, nested or not, is written
            // with the next shared index.
            if (this.stack.Count == 1)
            {
                (this.stack.Peek() as LayoutElement2).Add3(line);
            }
            this.Writer().Write(line, ++index);
        }
    }

    /// <summary>
    /// Turns batch mode on for the whole pass and puts the earlier setting back at the end.
    /// </summary>
    internal ParagraphLayout(PageSizeItem page)
    {
        this.enabled = true;
        ArrayList aCore = new ArrayList();
        LineBuilder lCore = new LineBuilder();
        ArrayList entryList = new ArrayList();
        bool bOld = ElementStore.IsBatchMode();
        ElementStore.SetBatchMode(true);
        ContainerNode2 child = page as ContainerNode2;
        for (int i = 0; i < child.Count(); i++)
        {
            // Only direct TextElement2 children are considered; hidden ones and those with zero
            // width are skipped.
            if (!(child.ItemAt(i) is TextElement2)) continue;
            TextElement2 textElement = (TextElement2)child.ItemAt(i);
            if (textElement.IsHidden()) continue;
            if (this.HasWidth(textElement))
            {
                TextRunEnumerator lCore2 = new TextRunEnumerator((TextElement2)child.ItemAt(i));
                // Each run is stored with its bounds so LineBuilder can answer rectangle queries;
                // aCore keeps the same runs in page order for the second pass.
                entryList.Add(new LineBuilder.LineEntry(RectangleF.FromLTRB(lCore2.CurrentBounds().Left,
                    lCore2.CurrentBounds().Top,
                    lCore2.CurrentBounds().Right,
                    lCore2.CurrentBounds().Bottom),
                    lCore2));
                aCore.Add(lCore2);
            }
        }
        // The index is built from all runs before any query, so a run can also find neighbours
        // that come later on the page.
        lCore.Build(entryList);
        foreach (TextRunEnumerator l in aCore)
        {
            // Empty runs skip both the duplicate check and normalization; runs of only spaces skip
            // the duplicate check but are still normalized.
            if (l.Content().Length == 0) continue;
            if (l.Content().Trim(new char[] { ' ' }).Length > 0)
            {
                ArrayList list = new ArrayList();
                lCore.Query(RectangleF.FromLTRB(l.CurrentBounds().Left, l.CurrentBounds().Top, l.CurrentBounds().Right, l.CurrentBounds().Bottom), list);
                // Comparison is attempted only when the query returns more than one run; the l !=
                // model tests keep a run from matching itself.
                if (list.Count > 1)
                {
                    foreach (TextRunEnumerator model in list)
                    {
                        // A neighbour is cleared only when it shares the font, overlaps, and its
                        // trimmed text is contained in this run's trimmed text; for "Total"
                        // against "Tot", "Tot" is cleared, not "Total". When this run's trimmed
                        // text is contained in the neighbour's, this run is cleared instead.
                        if (l != model
                            && this.IsSameRun(l, model)
                            && model.Content().Trim(new char[] { ' ' }).Length > 0
                            && l.Content().Trim(new char[] { ' ' }).IndexOf(model.Content().Trim(new char[] { ' ' })) != -1)
                        {
                            model.ClearBounds();
                        }
                        else if (l != model
                            && this.IsSameRun(l, model)
                            && model.Content().Trim(new char[] { ' ' }).IndexOf(l.Content().Trim(new char[] { ' ' })) != -1)
                        {
                            l.ClearBounds();
                            // Once this run is cleared the scan stops, so no later neighbour is
                            // cleared against it.
                            break;
                        }
                    }
                }
            }
            LayoutHelper.Normalize(l, true);
            // Runs left with empty content after normalization are removed from the page.
            if (l.Content() == "")
            {
                LayoutHelper.Remove(l);
            }
        }
        ElementStore.SetBatchMode(bOld);
    }

    /// <summary>
    /// Reads a rectangle from the first child of node, which needs at least three PointPath
    /// children. Width is point 1 x minus point 0 x of the first path, height is point 0 y minus
    /// point 1 y of the second, and the origin is the third path's second point. With first-path
    /// points (10,0) and (60,0) the width is 50. Empty is returned only when both sides are zero.
    /// </summary>
    private RectangleF GetClipBounds(ContainerNode2 node)
    {
        if (node.Count() <= 0) return RectangleF.Empty;
        ContainerNode2 mCore = node.ItemAt(0) as ContainerNode2;
        if (mCore.Count() < 3) return RectangleF.Empty;
        RectangleF result = RectangleF.Empty;
        // local variables
        float rectX, rectY, rectWidth, rectHeight;
        ArrayList sList = (mCore.ItemAt(0) as PointPath).Points();
        rectWidth = ((PointF)sList[1]).X - ((PointF)sList[0]).X;

        ArrayList yList = (mCore.ItemAt(1) as PointPath).Points();
        rectHeight = ((PointF)yList[0]).Y - ((PointF)yList[1]).Y;

        ArrayList oList = (mCore.ItemAt(2) as PointPath).Points();
        rectX = ((PointF)oList[1]).X;
        rectY = ((PointF)oList[1]).Y;
        if (rectWidth == 0 && rectHeight == 0) return RectangleF.Empty;
        // get result
        result = new RectangleF(rectX, rectY,
            rectWidth, rectHeight);
        return result;
    }

    /// <summary>
    /// The returned renderer holds the image layout and the writer that received the page's groups
    /// and lines.
    /// </summary>
    internal static ContentRenderer CreateRenderer(PageSizeItem page)
    {
        ContentRenderer renderer = new ContentRenderer();
        page.Accept(renderer);
        return renderer;
    }

    internal static ParagraphLayout LayoutParagraph(PageSizeItem page)
    {
        // Batch mode is restored in finally, so it is put back even when a child throws.
        ParagraphLayout result = new ParagraphLayout();
        bool bOld = ElementStore.IsBatchMode();
        ElementStore.SetBatchMode(true);
        try
        {
        ContainerNode2 child = page as ContainerNode2;
        // Only the first child is checked; when it is a LayoutElement2 wrapper, the scan moves
        // into it and skips the page's other children.
        if (child.Count() > 0 && child.ItemAt(0) is LayoutElement2)
        {
            child = child.ItemAt(0) as ContainerNode2;
        }

        for (int i = 0; i < child.Count(); i++)
        {
            PaperImage imageCore = child.ItemAt(i) as PaperImage;
            if (imageCore == null) continue;
            RectangleF rect = imageCore.Bounds();
            // RectangleF.IsEmpty is true when width or height is zero or negative, so such images
            // go through NormalizeImage; one with no negative size comes back unchanged.
            if (rect.IsEmpty)
            {
                imageCore = NormalizeImage(imageCore);
            }
            result.Add(new LayoutElement(imageCore));
        }
        }
        finally
        {
            ElementStore.SetBatchMode(bOld);
        }
        return result;
    }

    /// <summary>
    /// Appends every item of every group in other, group by group and in item order.
    /// </summary>
    internal void MergeFrom(ParagraphLayout other)
    {
        for (int i = 0; i < other.GroupCount(); i++)
        {
            for (int j = 0; j < other.GroupAt(i).ItemCount(); j++)
            {
                this.Add(other.GroupAt(i).ItemAt(j));
            }
        }
    }

    /// <summary>
    /// A negative width still counts; only exactly zero is excluded.
    /// </summary>
    private bool HasWidth(TextElement2 element)
    {
        return element.GetSize().Width != 0;
    }

    /// <summary>
    /// ImageFormat has no PICT member, so PICT and any unlisted type are encoded as PNG.
    /// </summary>
    private static ImageFormat GetImageFormat(LanvoDex.General.Paper.Word.Base.ImageTypeCore type)
    {
        switch (type)
        {
            case ImageTypeCore.Bmp:
                return ImageFormat.Bmp;
            case ImageTypeCore.Emf:
                return ImageFormat.Emf;
            case ImageTypeCore.Gif:
                return ImageFormat.Gif;
            case ImageTypeCore.Jpeg:
                return ImageFormat.Jpeg;
            case ImageTypeCore.Png:
                return ImageFormat.Png;
            case ImageTypeCore.Tiff:
                return ImageFormat.Tiff;
            case ImageTypeCore.Wmf:
                return ImageFormat.Wmf;
            case ImageTypeCore.Pict:
                return ImageFormat.Png;
            default:
                return ImageFormat.Png;
        }
    }

    /// <summary>
    /// Same mapping for the file-format enum; MacPICT and unlisted values also fall back to PNG.
    /// </summary>
    private static ImageFormat GetImageFormat(LanvoDex.General.Paper.Base.FileFormat format)
    {
        switch (format)
        {
            case FileFormat.Bmp:
                return ImageFormat.Bmp;
            case FileFormat.Emf:
                return ImageFormat.Emf;
            case FileFormat.Gif:
                return ImageFormat.Gif;
            case FileFormat.Jpeg:
                return ImageFormat.Jpeg;
            case FileFormat.Png:
                return ImageFormat.Png;
            case FileFormat.Tiff:
                return ImageFormat.Tiff;
            case FileFormat.Wmf:
                return ImageFormat.Wmf;
            case FileFormat.MacPICT:
                return ImageFormat.Png;
            default:
                return ImageFormat.Png;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]

    internal override RectangleF IsVisible()
    {
        return base.FirstChildBounds();
    }

    [System.Runtime.CompilerServices.SpecialName]

    internal override void ApplyBounds(RectangleF bounds)
    {
        base.SetBounds(bounds);
    }

    [System.Runtime.CompilerServices.SpecialName]

    internal bool IsEnabled()
    {
        // True after either constructor; changed only through SetEnabled.
        return this.enabled;
    }

    [System.Runtime.CompilerServices.SpecialName]

    internal void SetEnabled(bool value)
    {
        this.enabled = value;
    }

    internal bool IsSameRun(TextRunEnumerator first, TextRunEnumerator second)
    {
        // Both tests must pass, and the overlap test uses the second run's font, so swapping the
        // arguments can change the result.
        return ElementStore.SameFont(first.GetFont(), second.GetFont()) &&
               ElementStore.IsOverlapping(first.CurrentBounds(), second.CurrentBounds(), second.GetFont());
    }

    /// <summary>
    /// Undoes mirroring stored as a negative width or height. For size (-40, 30) the picture is
    /// flipped on X and returned as a new image of size (40, 30) at the same position. When both
    /// are negative, a 180-degree rotation flips both axes at once.
    /// </summary>
    private static PaperImage NormalizeImage(PaperImage image)
    {
        bool isHorizonFlip = image.Size().Width < 0;
        bool isVerticalFlip = image.Size().Height < 0;
        RotateFlipType rotateFlipType = RotateFlipType.RotateNoneFlipNone;
        if (isHorizonFlip && isVerticalFlip)
            rotateFlipType = RotateFlipType.Rotate180FlipNone;
        else if (isHorizonFlip)
            rotateFlipType = RotateFlipType.RotateNoneFlipX;
        else if (isVerticalFlip)
            rotateFlipType = RotateFlipType.RotateNoneFlipY;
        if (rotateFlipType == RotateFlipType.RotateNoneFlipNone)
        {
            return image;
        }
        // The bytes are decoded, flipped in place and re-encoded with the format mapped from
        // image.Format(); images needing no flip return before any decoding.
        using (Image picture = Image.FromStream(new MemoryStream(image.ImageData())))
        {
            picture.RotateFlip(rotateFlipType);
            using (MemoryStream mStream = new MemoryStream())
            {
                picture.Save(mStream, GetImageFormat(image.Format()));

                return new PaperImage(image.Position(), new SizeF(Math.Abs(image.Size().Width),
                    Math.Abs(image.Size().Height)), mStream.ToArray());
            }
        }
    }
}
