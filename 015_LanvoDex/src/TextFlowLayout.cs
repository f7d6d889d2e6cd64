/*
 * Builds a text-and-image layout from the children of a SizedShape, on top of the ContentNode2
 * base. The shape constructor turns each text child that has width into a PageElementSequence,
 * indexes their bounds in a RegionPartitioner, and empties one of any two overlapping runs in the
 * same font where one run's text contains the other's. FromDocument instead collects embedded
 * images, first undoing negative-size mirroring. LayoutBuilder walks a shape as a visitor, sending
 * images to a TextFlowLayout and paths to a LayoutBlock. Both construction paths turn on
 * ElementFlow's layout flag while they work and then set it back to its saved value.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.General.Paper.Base;
using FileFormat = LanvoDex.General.Paper.Base.FileFormat;
using LanvoDex.General.Paper.Word.Base;

class TextFlowLayout : ContentNode2
{
    /// <summary>
    /// Both constructors set this to true; the Enabled property is the only other place it changes.
    /// </summary>
    private bool enabled;

    internal TextFlowLayout()
    {
        this.enabled = true;
    }

    internal TextFlowLayout(SizedShape shape)
    {
        this.enabled = true;
        // Two passes are needed: the first registers every run in the partitioner, so the second
        // can query a finished tree for overlaps.
        ArrayList sequences = new ArrayList();
        RegionPartitioner partitioner = new RegionPartitioner();
        ArrayList regions = new ArrayList();
        bool allowEdit = ElementFlow.GetLayoutEnabled();
        ElementFlow.SetLayoutEnabled(true);
        PathElementGroup root = shape;
        for (int i = 0; i < root.hvh(); i++)
        {
            PathElement2 child = root.hvg(i);
            TextElement5 text = child as TextElement5;
            // Children that are not TextElement5, and text whose width is exactly zero, are never
            // turned into runs, so they cannot be found as overlaps.
            if (text == null || !HasWidth(text))
            {
                continue;
            }
            PageElementSequence sequence = new PageElementSequence(text);
            RectangleF bounds = sequence.Bounds();
            regions.Add(new RegionPartitioner.RegionItem(RectangleF.FromLTRB(bounds.Left, bounds.Top, bounds.Right, bounds.Bottom), sequence));
            sequences.Add(sequence);
        }
        partitioner.BuildTree(regions);
        foreach (PageElementSequence sequence in sequences)
        {
            // A run whose label is already empty here is skipped entirely and never placed. A run
            // emptied earlier in this loop as another run's "other" ends up here if Clear leaves
            // its label empty.
            if (sequence.Label().Length == 0)
            {
                continue;
            }
            if (sequence.Label().Trim(new char[] { ' ' }).Length > 0)
            {
                ArrayList overlapping = new ArrayList();
                RectangleF bounds = sequence.Bounds();
                partitioner.CollectRegions(RectangleF.FromLTRB(bounds.Left, bounds.Top, bounds.Right, bounds.Bottom), overlapping);
                // The query always finds the run itself, so only a count above one means other
                // runs share its area.
                if (overlapping.Count > 1)
                {
                    foreach (PageElementSequence other in overlapping)
                    {
                        if ((object)sequence == (object)other)
                        {
                            continue;
                        }
                        // IsDuplicate is called with this run first, so the margin test asks
                        // whether this run's bounds contain the other's.
                        if (!this.IsDuplicate(sequence, other))
                        {
                            continue;
                        }
                        string trimmed = sequence.Label().Trim(new char[] { ' ' });
                        // The other run is cleared when its trimmed text is part of this one's,
                        // e.g. "Total" inside "Total 12"; in the reverse case this run is
                        // cleared.
                        if (other.Label().Trim(new char[] { ' ' }).Length == 0 || trimmed.IndexOf(other.Label().Trim(new char[] { ' ' })) == -1)
                        {
                            if (other.Label().Trim(new char[] { ' ' }).IndexOf(trimmed) != -1)
                            {
                                sequence.Clear();
                                // Once this run is cleared, the remaining overlaps are not checked
                                // against it.
                                break;
                            }
                            continue;
                        }
                        other.Clear();
                    }
                }
            }
            // Each run reached here is placed, and one whose label is now empty is taken out again
            // straight away.
            this.items.PlaceItem(sequence, true);
            if (sequence.Label() == "")
            {
                this.items.RemoveItem(sequence);
            }
        }
        ElementFlow.SetLayoutEnabled(allowEdit);
    }

    internal override RectangleF GetArea()
    {
        return base.GetArea();
    }

    internal override void SetArea(RectangleF bounds)
    {
        base.SetArea(bounds);
    }

    internal bool Enabled
    {
        get { return this.enabled; }
        set { this.enabled = value; }
    }

    internal bool IsDuplicate(PageElementSequence first, PageElementSequence second)
    {
        // Fonts are compared first. The bounds test, which uses the second run's font for its
        // margin, runs only when they match.
        bool duplicate = ElementFlow.AreEquivalent(first.Font, second.Font)
            ? ElementFlow.ContainsWithMargin(first.Bounds(), second.Bounds(), second.Font)
            : false;
        return duplicate;
    }

    internal static TextFlowLayout.LayoutBuilder CreateBuilder(SizedShape shape)
    {
        // The builder's Visit and Process overrides fill its Layout and Sink as the shape
        // dispatches to it, so both are ready when Accept returns.
        TextFlowLayout.LayoutBuilder builder = new TextFlowLayout.LayoutBuilder();
        shape.Accept(builder);
        return builder;
    }

    internal static TextFlowLayout FromDocument(SizedShape shape)
    {
        TextFlowLayout layout = new TextFlowLayout();
        bool allowEdit = ElementFlow.GetLayoutEnabled();
        ElementFlow.SetLayoutEnabled(true);
        try
        {
        PathElementGroup container = shape;
        // When the first child is a ChartSeriesElement, images are read from inside that one group
        // instead of from the shape's top level.
        if (container.hvh() > 0 && container.hvg(0) is ChartSeriesElement)
        {
            container = container.hvg(0) as PathElementGroup;
        }
        for (int i = 0; i < container.hvh(); i++)
        {
            PathElement2 child = container.hvg(i);
            EmbeddedImage image = child as EmbeddedImage;
            if (image == null)
            {
                continue;
            }
            RectangleF bounds = image.GetBounds();
            // Only images with empty bounds are passed to Normalize; all others are added
            // unchanged.
            if (bounds.IsEmpty)
            {
                image = Normalize(image);
            }
            layout.Add(new LayoutItem2(image));
        }
        }
        finally
        {
            // The finally block restores the saved flag even when reading or re-encoding an image
            // throws.
            ElementFlow.SetLayoutEnabled(allowEdit);
        }
        return layout;
    }

    /// <summary>
    /// ImageFormat has no PICT entry, so PICT and any unlisted type are re-encoded as PNG.
    /// </summary>
    private static ImageFormat ToImageFormat(ImageTypeCore type)
    {
        switch (type)
        {
            case ImageTypeCore.Emf:
                return ImageFormat.Emf;
            case ImageTypeCore.Wmf:
                return ImageFormat.Wmf;
            case ImageTypeCore.Pict:
                return ImageFormat.Png;
            case ImageTypeCore.Jpeg:
                return ImageFormat.Jpeg;
            case ImageTypeCore.Png:
                return ImageFormat.Png;
            case ImageTypeCore.Bmp:
                return ImageFormat.Bmp;
            case ImageTypeCore.Gif:
                return ImageFormat.Gif;
            case ImageTypeCore.Tiff:
                return ImageFormat.Tiff;
            default:
                return ImageFormat.Png;
        }
    }

    private static ImageFormat ToImageFormat(FileFormat format)
    {
        switch (format)
        {
            case FileFormat.Emf:
                return ImageFormat.Emf;
            case FileFormat.Wmf:
                return ImageFormat.Wmf;
            case FileFormat.MacPICT:
                return ImageFormat.Png;
            case FileFormat.Jpeg:
                return ImageFormat.Jpeg;
            case FileFormat.Png:
                return ImageFormat.Png;
            case FileFormat.Bmp:
                return ImageFormat.Bmp;
            case FileFormat.Tiff:
                return ImageFormat.Tiff;
            case FileFormat.Gif:
                return ImageFormat.Gif;
            default:
                return ImageFormat.Png;
        }
    }

    /// <summary>
    /// A negative width or height marks a mirrored image. For example, size (-100, 50) gives
    /// RotateNoneFlipX, and the rebuilt image has size (100, 50) at the same location.
    /// </summary>
    private static EmbeddedImage Normalize(EmbeddedImage image)
    {
        SizeF size = image.GetSize();
        bool flipX = size.Width < 0f;
        bool flipY = size.Height < 0f;
        RotateFlipType flip = RotateFlipType.RotateNoneFlipNone;
        if (flipX && flipY)
        {
            flip = RotateFlipType.Rotate180FlipNone;
        }
        else if (flipY)
        {
            // Rotate180FlipX is the same as a vertical flip, so a negative height alone is
            // mirrored top to bottom.
            flip = RotateFlipType.Rotate180FlipX;
        }
        else if (flipX)
        {
            flip = RotateFlipType.RotateNoneFlipX;
        }
        if (flip == RotateFlipType.RotateNoneFlipNone)
        {
            // An image with no negative dimension is returned as the same instance, without
            // decoding.
            return image;
        }
        EmbeddedImage result;
        using (Image picture = Image.FromStream(new MemoryStream(image.GetData())))
        {
            picture.RotateFlip(flip);
            using (MemoryStream output = new MemoryStream())
            {
                // The bitmap is saved back in its own format where ImageFormat has one, so the new
                // EmbeddedImage keeps its image type.
                picture.Save(output, ToImageFormat(image.GetFormat()));
                SizeF original = image.GetSize();
                result = new EmbeddedImage(image.GetLocation(), new SizeF(Math.Abs(original.Width), Math.Abs(original.Height)), output.ToArray());
            }
        }
        return result;
    }

    internal void AppendAll(TextFlowLayout other)
    {
        // Flattens the other layout: every sub-entry of every one of its items is added to this
        // layout in order.
        for (int i = 0; i < other.Count(); i++)
        {
            for (int j = 0; j < other.ItemAt(i).vrf(); j++)
            {
                Add(other.ItemAt(i).__n5feceb66ffc86f38d952786c(j));
            }
        }
    }

    // ItemProcessor and PageLayoutBuilder name the same step ReplaceItems (the old locations are
    // reset by then, so only the given items remain after the next Rebuild).
    internal void ReplaceItems(TextFlowLayout other)
    {
        AppendAll(other);
    }

    private bool HasWidth(TextElement5 text)
    {
        // Only a width of exactly zero is excluded; a negative width still passes.
        return !(text.Size().Width == 0f);
    }

    /// <summary>
    /// Visit and Process calls must come in pairs for each group, because Visit pushes onto the
    /// stack and Process pops. The outermost entry is the shape's own root series.
    /// </summary>
    internal class LayoutBuilder : Dispatcher
    {
        private TextFlowLayout layout;
        private LayoutBlock sink;
        private Stack stack;
        /// <summary>
        /// Shared by images and paths and pre-incremented, so numbering starts at 1 and follows
        /// visit order across both kinds.
        /// </summary>
        private int counter;

        public LayoutBuilder()
        {
            layout = new TextFlowLayout();
            sink = new LayoutBlock();
            stack = new Stack();
        }

        public TextFlowLayout Layout
        {
            get { return layout; }
        }

        public LayoutBlock Sink
        {
            get { return sink; }
        }

        public override void Visit(SizedShape shape)
        {
            ChartSeriesElement series = new ChartSeriesElement();
            // The matrix (1, 0, 0, 1, 0, 0) is the identity transform, so the root adds no offset
            // or scale.
            series.Data = new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f);
            stack.Push(series);
        }

        public override void Process(SizedShape shape)
        {
            // Pops the root pushed in Visit(SizedShape) and hands it to the sink as its container.
            sink.SetContainer(stack.Pop() as ChartSeriesElement);
        }

        public override void Visit(ChartSeriesElement series)
        {
            // A stack count of one means only the root is open, so only top-level series are
            // attached to it. Nested series are still pushed so that Process can pop them.
            if (stack.Count == 1)
            {
                ((ChartSeriesElement)stack.Peek()).hvi(series);
            }
            stack.Push(series);
        }

        public override void Process(ChartSeriesElement series)
        {
            stack.Pop();
        }

        public override void Visit(EmbeddedImage image)
        {
            Layout.Add(new LayoutItem2(image, ++counter));
        }

        public override void Visit(PathGeometry2 path)
        {
            // Only top-level paths are attached to the root, but every path is added to the sink
            // with its number.
            if (stack.Count == 1)
            {
                ((ChartSeriesElement)stack.Peek()).hvi(path);
            }
            Sink.Add(path, ++counter);
        }
    }
}
