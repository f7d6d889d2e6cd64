/*
 * Builds flows of layout elements from page content. The PageContent constructor removes
 * duplicated text. Items with a nonzero width become LayoutPoints and are indexed in a
 * LineGrouper. Where two overlapping points run the same way and one's trimmed text contains the
 * other's, the contained one is cleared, and emptied points are released. FromContent turns each
 * image item into an ImageElement, mirroring images whose negative size marks a flip.
 * StateRenderer walks content as a visitor: it collects images into a flow and registers text with
 * TextResources under one shared draw-order counter. Both builders turn on ElementStorage strict
 * mode while they run and put the previous setting back afterwards.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;
using FileFormat = LanvoDex.General.Paper.Base.FileFormat;
using ImageTypeCore = LanvoDex.General.Paper.Word.Base.ImageTypeCore;

internal class ContentFlow : SpanFlow
{
    /// <summary>
    /// Starts as true in both constructors; this class only stores and returns it.
    /// </summary>
    private bool enabled;

    internal ContentFlow()
    {
        this.enabled = true;
    }

    [SpecialName]
    internal bool Enabled()
    {
        return this.enabled;
    }

    [SpecialName]
    internal void Enabled(bool value)
    {
        this.enabled = value;
    }

    /// <summary>
    /// Two points count as adjacent only when ElementStorage reports the same direction and their
    /// bounds intersect, with the intersection tested along the second point's direction.
    /// </summary>
    internal bool IsAdjacent(LayoutPoint first, LayoutPoint second)
    {
        if (!ElementStorage.SameDirection(first.Direction(), second.Direction()))
        {
            return false;
        }
        return ElementStorage.Intersects(first.Bounds(), second.Bounds(), second.Direction());
    }

    internal ContentFlow(PageContent content)
    {
        this.enabled = true;
        ArrayList points = new ArrayList();
        LineGrouper grouper = new LineGrouper();
        ArrayList entries = new ArrayList();
        // The current strict setting is saved so it can be restored once the dedup pass, which
        // runs in strict mode, is done.
        bool strict = ElementStorage.Strict();
        ElementStorage.Strict(true);
        ElementList list = content;
        for (int i = 0; i < list.Count(); i++)
        {
            IContentItem item = list.ItemAt(i);
            SizedItem sized = item as SizedItem;
            if (sized == null)
            {
                continue;
            }
            // An item with zero width never becomes a LayoutPoint, so it is neither compared nor
            // released.
            if (!this.HasWidth(sized))
            {
                continue;
            }
            LayoutPoint point = new LayoutPoint(sized);
            // The entry pairs a rebuilt RectangleF of the point's bounds with the point itself, so
            // queries hand back LayoutPoints.
            entries.Add(new LineGrouper.Entry(RectangleF.FromLTRB(point.Bounds().Left, point.Bounds().Top, point.Bounds().Right, point.Bounds().Bottom), point));
            points.Add(point);
        }
        // Every entry is added before Build, so the queries below run against the finished index.
        grouper.Build(entries);
        IEnumerator enumerator = points.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                LayoutPoint point = (LayoutPoint)enumerator.Current;
                // Points with empty text are skipped without being normalized or released, and
                // that includes points cleared earlier in this pass.
                if (point.Text().Length == 0)
                {
                    continue;
                }
                // Text made only of spaces skips the overlap check but is still normalized below.
                if (point.Text().Trim(' ').Length > 0)
                {
                    ArrayList hits = new ArrayList();
                    grouper.Query(RectangleF.FromLTRB(point.Bounds().Left, point.Bounds().Top, point.Bounds().Right, point.Bounds().Bottom), hits);
                    // Comparison runs only when there is more than one hit; the point itself is
                    // excluded by the reference check below.
                    if (hits.Count > 1)
                    {
                        IEnumerator enumerator2 = hits.GetEnumerator();
                        try
                        {
                            while (enumerator2.MoveNext())
                            {
                                LayoutPoint other = (LayoutPoint)enumerator2.Current;
                                if (object.ReferenceEquals(point, other) || !this.IsAdjacent(point, other))
                                {
                                    continue;
                                }
                                string text = point.Text().Trim(' ');
                                // Example: for point "Hello world" and an adjacent other "world",
                                // "world" lies inside "Hello world", so the other loses its text.
                                // A blank other is never treated as contained.
                                if (other.Text().Trim(' ').Length > 0 && text.IndexOf(other.Text().Trim(' ')) != -1)
                                {
                                    // This is read before ClearText empties the text. An other
                                    // that still had text and sits earlier in the list has already
                                    // been passed by the outer loop, so it is released here
                                    // instead.
                                    bool processed = other.Text().Length > 0 && points.IndexOf(other) < points.IndexOf(point);
                                    other.ClearText();
                                    if (processed)
                                    {
                                        ElementHelper.Release(other);
                                    }
                                }
                                else if (other.Text().Trim(' ').IndexOf(text) != -1)
                                {
                                    // Reached when the other's trimmed text contains this point's
                                    // but not the reverse. For point "wor" and other "world", this
                                    // point is dropped and the scan of its neighbours stops.
                                    point.ClearText();
                                    break;
                                }
                            }
                        }
                        finally
                        {
                            IDisposable disposable = enumerator2 as IDisposable;
                            if (disposable != null)
                            {
                                disposable.Dispose();
                            }
                        }
                    }
                }
                // Each visited point with text is normalized, and one left with empty text
                // afterwards is released.
                ElementHelper.Normalize(point, true);
                if (point.Text() == "")
                {
                    ElementHelper.Release(point);
                }
            }
        }
        finally
        {
            IDisposable disposable2 = enumerator as IDisposable;
            if (disposable2 != null)
            {
                disposable2.Dispose();
            }
        }
        ElementStorage.Strict(strict);
    }

    /// <summary>
    /// Runs the visitor over the whole content. The caller then reads the collected images from
    /// Content() and the registered text from Resources().
    /// </summary>
    internal static StateRenderer CreateRenderer(PageContent content)
    {
        StateRenderer renderer = new StateRenderer();
        ((IContentItem)content).Accept(renderer);
        return renderer;
    }

    internal static ContentFlow FromContent(PageContent content)
    {
        ContentFlow flow = new ContentFlow();
        bool strict = ElementStorage.Strict();
        ElementStorage.Strict(true);
        try
        {
        ElementList list = content;
        // When the first item is an ElementGroup, that group's items are scanned instead of the
        // top-level list.
        if (list.Count() > 0 && list.ItemAt(0) is ElementGroup)
        {
            list = list.ItemAt(0) as ElementList;
        }
        for (int i = 0; i < list.Count(); i++)
        {
            IContentItem item = list.ItemAt(i);
            ImageData image = item as ImageData;
            // Non-image items are ignored, so this flow holds only ImageElements with the default
            // index of -1.
            if (image == null)
            {
                continue;
            }
            RectangleF clip = image.ClipRect();
            // Only images without a clip rectangle are mirrored; clipped images keep their signed
            // size.
            if (clip.IsEmpty)
            {
                image = NormalizeImage(image);
            }
            flow.Add(new ImageElement(image));
        }
        }
        finally
        {
            ElementStorage.Strict(strict);
        }
        return flow;
    }

    /// <summary>
    /// Maps the image type to a System.Drawing encoder format, with Pict and any unlisted type
    /// falling back to PNG.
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

    /// <summary>
    /// The same mapping for FileFormat values; MacPICT and unlisted values also give PNG.
    /// </summary>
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

    private static ImageData NormalizeImage(ImageData image)
    {
        // A negative width or height marks a mirrored image.
        bool flipX = image.Size().Width < 0f;
        bool flipY = image.Size().Height < 0f;
        RotateFlipType flip = RotateFlipType.RotateNoneFlipNone;
        if (flipX && flipY)
        {
            // With both sizes negative, turning 180 degrees is the same as flipping on both axes.
            flip = RotateFlipType.Rotate180FlipNone;
        }
        else if (flipY)
        {
            // With only the height negative, turning 180 degrees and then flipping on X leaves a
            // pure vertical flip.
            flip = RotateFlipType.Rotate180FlipX;
        }
        else if (flipX)
        {
            flip = RotateFlipType.RotateNoneFlipX;
        }
        // An image that is not mirrored is returned as is, without decoding its bytes.
        if (flip == RotateFlipType.RotateNoneFlipNone)
        {
            return image;
        }
        // Decodes the stored bytes, applies the flip, and re-encodes in the format mapped from the
        // image's own format.
        using (Image bitmap = Image.FromStream(new MemoryStream(image.Data())))
        {
            bitmap.RotateFlip(flip);
            using (MemoryStream memoryStream = new MemoryStream())
            {
                bitmap.Save(memoryStream, ToImageFormat(image.Format()));
                // Example: a size of (-120, 40) gets a horizontal flip and comes back as (120, 40)
                // at the same location, with the re-encoded bytes.
                return new ImageData(image.Location(), new SizeF(Math.Abs(image.Size().Width), Math.Abs(image.Size().Height)), memoryStream.ToArray());
            }
        }
    }

    /// <summary>
    /// Adds the elements of each span of the other flow in span order, then in element order within
    /// each span.
    /// </summary>
    internal void AppendAll(ContentFlow other)
    {
        for (int i = 0; i < other.SpanCount(); i++)
        {
            for (int j = 0; j < other.GetSpan(i).ElementCount(); j++)
            {
                this.Add(other.GetSpan(i).ElementAt(j));
            }
        }
    }

    /// <summary>
    /// Only a width of exactly zero is excluded; negative widths pass.
    /// </summary>
    private bool HasWidth(SizedItem item)
    {
        return item.Size().Width != 0f;
    }

    /// <summary>
    /// Visitor that puts images into its own ContentFlow and registers each text run with
    /// TextResources. Its stack holds saved state groups and, above them, the element groups that
    /// are still open.
    /// </summary>
    internal class StateRenderer : ContentVisitor
    {
        private ContentFlow content;
        private TextResources resources;
        private Stack stateStack;
        /// <summary>
        /// Images and text share this counter, which is incremented before use. The first drawn
        /// item gets 1, and the indices follow draw order.
        /// </summary>
        private int nextIndex;

        public override void SaveState(PageContent page)
        {
            // Each saved state starts as an empty group with an identity transform.
            ElementGroup group = new ElementGroup();
            group.SetTransform(new Matrix(1f, 0f, 0f, 1f, 0f, 0f));
            this.stateStack.Push(group);
        }

        public override void RestoreState(PageContent page)
        {
            // Expects a matching earlier SaveState; the popped group is handed to TextResources as
            // its settings.
            this.resources.Settings(this.stateStack.Pop() as ElementGroup);
        }

        public override void AppendElement(ElementGroup group)
        {
            // A new group is recorded in the saved state group only when that group is the sole
            // stack entry. Pushing the new group lets EndGroup pop it again.
            if (this.stateStack.Count == 1)
            {
                ((ElementGroup)this.stateStack.Peek()).Add(group);
            }
            this.stateStack.Push(group);
        }

        public override void EndGroup(ElementGroup group)
        {
            this.stateStack.Pop();
        }

        public override void DrawImage(ImageData image)
        {
            // Images get their draw index and go straight into the flow; they are not added to any
            // group.
            this.Content().Add(new ImageElement(image, this.nextIndex = this.nextIndex + 1));
        }

        public override void DrawText(TextRun text)
        {
            // Top-level text is recorded in the saved state group as well as registered.
            if (this.stateStack.Count == 1)
            {
                ((ElementGroup)this.stateStack.Peek()).Add(text);
            }
            TextResources textResources = this.Resources();
            this.nextIndex = this.nextIndex + 1;
            textResources.Register(text, this.nextIndex);
        }

        [SpecialName]
        public ContentFlow Content()
        {
            return this.content;
        }

        [SpecialName]
        public TextResources Resources()
        {
            return this.resources;
        }

        public StateRenderer()
        {
            this.content = new ContentFlow();
            this.resources = new TextResources();
            this.stateStack = new Stack();
        }
    }
}
