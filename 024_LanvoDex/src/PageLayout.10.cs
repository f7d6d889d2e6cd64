/*
 * Builds PageLayout objects from page content held in a ContentSink. The ContentSink constructor
 * turns text runs into TextElements and uses a SpatialIndex to find runs that overlap. For each
 * overlapping pair, it clears the run whose trimmed text lies inside the other's. Build collects
 * only images and mirrors the pixels of images that have negative sizes. ContentVisitor adds
 * images to its layout and writes shapes and groups through a ContentWriter, numbering them all
 * from one shared counter. LayoutMath's lenient flag is switched on while a layout is built and
 * restored afterwards.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using Emf = System.Drawing.Imaging;
using FileFormat = LanvoDex.General.Paper.Base.FileFormat;
using ImageTypeCore = LanvoDex.General.Paper.Word.Base.ImageTypeCore;

internal partial class PageLayout : LayoutBase
{
    internal PageLayout()
    {
        enabled = true;
    }

    internal bool IsEnabled()
    {
        return enabled;
    }

    internal void SetEnabled(bool A_0)
    {
        enabled = A_0;
    }

    internal bool ShouldMerge(TextElement A_0, TextElement A_1)
    {
        // Two text elements qualify only when their angles match and their bounds overlap, and the
        // overlap is tested at the second element's angle.
        return LayoutMath.SameAngle(A_0.GetAngle(), A_1.GetAngle()) && LayoutMath.Overlaps(A_0.GetBounds(), A_1.GetBounds(), A_1.GetAngle());
    }

    internal PageLayout(ContentSink A_0)
    {
        this.enabled = true;
        ArrayList elements = new ArrayList();
        SpatialIndex spatialIndex = new SpatialIndex();
        ArrayList entries = new ArrayList();
        // The lenient flag belongs to LayoutMath as a whole, so the caller's setting is saved here
        // and put back after both passes.
        bool wasLenient = LayoutMath.IsLenient();
        LayoutMath.SetLenient(true);
        FontRef items = A_0;
        for (int i = 0; i < items.GetCount(); i++)
        {
            IPageItem item = items.GetItem(i);
            TextRun run = item as TextRun;
            if (run == null)
            {
                continue;
            }
            // Runs with zero width are dropped before indexing, so they never take part in
            // merging.
            if (!this.HasWidth(run))
            {
                continue;
            }
            TextElement element = new TextElement(run);
            // Each element is indexed by its own bounding rectangle, so the second pass can ask
            // which elements overlap it.
            entries.Add(new SpatialIndex.Entry(RectangleF.FromLTRB(element.GetBounds().Left, element.GetBounds().Top, element.GetBounds().Right, element.GetBounds().Bottom), element));
            elements.Add(element);
        }
        spatialIndex.Build(entries);
        IEnumerator enumerator = elements.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                TextElement element = (TextElement)enumerator.Current;
                if (element.GetText().Length == 0)
                {
                    continue;
                }
                // Text made only of spaces is committed without a neighbour search, then discarded
                // if Commit leaves it empty.
                if (element.GetText().Trim(new char[] { ' ' }).Length <= 0)
                {
                    GeometryHelper.Commit(element, true);
                    if (string.Empty == element.GetText())
                    {
                        GeometryHelper.Discard(element);
                    }
                    continue;
                }
                ArrayList neighbours = new ArrayList();
                spatialIndex.Query(RectangleF.FromLTRB(element.GetBounds().Left, element.GetBounds().Top, element.GetBounds().Right, element.GetBounds().Bottom), neighbours);
                // The query also finds the element itself, so a neighbour search is needed only
                // when the count is above one.
                if (neighbours.Count > 1)
                {
                    IEnumerator inner = neighbours.GetEnumerator();
                    try
                    {
                        while (inner.MoveNext())
                        {
                            TextElement other = (TextElement)inner.Current;
                            if (element == other)
                            {
                                continue;
                            }
                            if (this.ShouldMerge(element, other))
                            {
                                // Texts are compared with spaces trimmed. If the other text occurs
                                // inside this one, the other is cleared and the loop goes on, so
                                // "Total 12" clears "Total". If this text occurs inside the other,
                                // as "Tot" does inside "Total", this element is cleared and the
                                // loop stops. Equal texts fall into the first case, so the copy
                                // visited first survives.
                                string text = element.GetText().Trim(new char[] { ' ' });
                                // An other element that holds only spaces counts as not contained
                                // and is never cleared here.
                                if (other.GetText().Trim(new char[] { ' ' }).Length == 0 || text.IndexOf(other.GetText().Trim(new char[] { ' ' })) == -1)
                                {
                                    if (other.GetText().Trim(new char[] { ' ' }).IndexOf(text) != -1)
                                    {
                                        element.Clear();
                                        break;
                                    }
                                    continue;
                                }
                                other.Clear();
                            }
                        }
                    }
                    finally
                    {
                        IDisposable innerDisposable = inner as IDisposable;
                        if (innerDisposable != null)
                        {
                            innerDisposable.Dispose();
                        }
                    }
                }
                // Every element that reaches this point is committed, whether or not it cleared
                // anything, and is dropped if its text ends up empty.
                GeometryHelper.Commit(element, true);
                if (string.Empty == element.GetText())
                {
                    GeometryHelper.Discard(element);
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        LayoutMath.SetLenient(wasLenient);
    }

    internal static PageLayout.ContentVisitor CreateVisitor(ContentSink A_0)
    {
        // The sink drives the visitor through Accept, so on return the visitor's layout holds the
        // images and its writer has received the shapes and groups.
        PageLayout.ContentVisitor visitor = new PageLayout.ContentVisitor();
        ((IPageItem)A_0).Accept(visitor);
        return visitor;
    }

    internal static PageLayout Build(ContentSink A_0)
    {
        PageLayout layout = new PageLayout();
        bool wasLenient = LayoutMath.IsLenient();
        LayoutMath.SetLenient(true);
        // The finally block restores the lenient flag even if decoding an image inside
        // NormalizeImage throws.
        try
        {
        FontRef container = A_0;
        // When the first item is a ContentGroup, only that group's children are scanned and the
        // other top-level items are ignored.
        if (container.GetCount() > 0 && container.GetItem(0) is ContentGroup)
        {
            container = container.GetItem(0) as FontRef;
        }
        for (int index = 0; index < container.GetCount(); index++)
        {
            ImageBox image = container.GetItem(index) as ImageBox;
            if (image == null)
            {
                continue;
            }
            if (image.GetBounds().IsEmpty)
            {
                // NormalizeImage returns the same box unless its width or its height is negative.
                image = PageLayout.NormalizeImage(image);
            }
            layout.AddElement(new ImageElement(image));
        }
        }
        finally
        {
            LayoutMath.SetLenient(wasLenient);
        }
        return layout;
    }

    /// <summary>
    /// Maps an image type to a System.Drawing encoder format; PICT and any unlisted type fall back
    /// to PNG, since ImageFormat offers no PICT encoder.
    /// </summary>
    private static Emf.ImageFormat GetImageFormat(ImageTypeCore A_0)
    {
        Emf.ImageFormat emfImageFormat;
        switch (A_0)
        {
            case ImageTypeCore.Emf:
                {
                    emfImageFormat = Emf.ImageFormat.Emf;
                    break;
                }
            case ImageTypeCore.Wmf:
                {
                    emfImageFormat = Emf.ImageFormat.Wmf;
                    break;
                }
            case ImageTypeCore.Pict:
                {
                    emfImageFormat = Emf.ImageFormat.Png;
                    break;
                }
            case ImageTypeCore.Jpeg:
                {
                    emfImageFormat = Emf.ImageFormat.Jpeg;
                    break;
                }
            case ImageTypeCore.Png:
                {
                    emfImageFormat = Emf.ImageFormat.Png;
                    break;
                }
            case ImageTypeCore.Bmp:
                {
                    emfImageFormat = Emf.ImageFormat.Bmp;
                    break;
                }
            case ImageTypeCore.Gif:
                {
                    emfImageFormat = Emf.ImageFormat.Gif;
                    break;
                }
            case ImageTypeCore.Tiff:
                {
                    emfImageFormat = Emf.ImageFormat.Tiff;
                    break;
                }
            default:
                {
                    emfImageFormat = Emf.ImageFormat.Png;
                    break;
                }
        }
        return emfImageFormat;
    }
    /// <summary>
    /// Applies the same mapping to FileFormat values: MacPICT and any unlisted format are also
    /// saved as PNG.
    /// </summary>
    private static Emf.ImageFormat GetImageFormat(FileFormat A_0)
    {
        Emf.ImageFormat emfImageFormat;
        switch (A_0)
        {
            case FileFormat.Emf:
                {
                    emfImageFormat = Emf.ImageFormat.Emf;
                    break;
                }
            case FileFormat.Wmf:
                {
                    emfImageFormat = Emf.ImageFormat.Wmf;
                    break;
                }
            case FileFormat.MacPICT:
                {
                    emfImageFormat = Emf.ImageFormat.Png;
                    break;
                }
            case FileFormat.Jpeg:
                {
                    emfImageFormat = Emf.ImageFormat.Jpeg;
                    break;
                }
            case FileFormat.Png:
                {
                    emfImageFormat = Emf.ImageFormat.Png;
                    break;
                }
            case FileFormat.Bmp:
                {
                    emfImageFormat = Emf.ImageFormat.Bmp;
                    break;
                }
            case FileFormat.Gif:
                {
                    emfImageFormat = Emf.ImageFormat.Gif;
                    break;
                }
            case FileFormat.Tiff:
                {
                    emfImageFormat = Emf.ImageFormat.Tiff;
                    break;
                }
            default:
                {
                    emfImageFormat = Emf.ImageFormat.Png;
                    break;
                }
        }
        return emfImageFormat;
    }

    /// <summary>
    /// A negative width or height marks a mirrored image. The pixels are flipped to match and
    /// re-encoded in the box's own format. The result is a new box at the same location with
    /// absolute sizes. A box with no negative size is returned unchanged.
    /// </summary>
    private static ImageBox NormalizeImage(ImageBox A_0)
    {
        ImageBox result;


        if (A_0.GetSize().Width < 0 || A_0.GetSize().Height < 0)
        {
            RotateFlipType rotateType = RotateFlipType.RotateNoneFlipNone;
            // A negative width alone mirrors left to right. A negative height alone uses
            // Rotate180FlipX, which equals a top-to-bottom flip. Both negative gives a 180 degree
            // turn, which is the two flips together.
            if (A_0.GetSize().Width < 0 && A_0.GetSize().Height >= 0)
            {
                rotateType = RotateFlipType.RotateNoneFlipX;
            }
            else if (A_0.GetSize().Height < 0 && A_0.GetSize().Width >= 0)
            {
                rotateType = RotateFlipType.Rotate180FlipX;
            }
            else if (A_0.GetSize().Height < 0 && A_0.GetSize().Width < 0)
            {
                rotateType = RotateFlipType.Rotate180FlipNone;
            }
            Image originImage = null;
            try
            {
                // Image.FromStream throws on data it cannot decode, and the exception leaves this
                // method after the finally blocks run.
                originImage = Image.FromStream(new MemoryStream(A_0.GetData()));
                originImage.RotateFlip(rotateType);
                MemoryStream imageStream = null;
                try
                {
                    imageStream = new MemoryStream();
                    originImage.Save(imageStream, PageLayout.GetImageFormat(A_0.GetFormat()));
                    // A size of (-100, 50) becomes (100, 50) with the pixels mirrored
                    // horizontally, and the location is kept.
                    result = new ImageBox(A_0.GetLocation(), new SizeF(Math.Abs(A_0.GetSize().Width), Math.Abs(A_0.GetSize().Height)), imageStream.ToArray());
                }
                finally
                {
                    if (imageStream != null)
                        ((IDisposable)imageStream).Dispose();
                }
            }
            finally
            {
                if (originImage != null)
                    ((IDisposable)originImage).Dispose();
            }
        }
        else
        {
            return A_0;
        }
        return result;
    }

    internal void MergeFrom(PageLayout A_0)
    {
        // Appends each element of each group of A_0 to this layout through AddElement, in group
        // order.
        for (int i = 0; i < A_0.GetGroupCount(); i++)
        {
            for (int j = 0; j < A_0.GetGroup(i).GetCount(); j++)
            {
                this.AddElement(A_0.GetGroup(i).GetElement(j));
            }
        }
    }

    private bool HasWidth(TextRun A_0)
    {
        // Only a width of zero is rejected; a negative width still counts.
        return A_0.GetSize().Width != 0;
    }

    internal partial class ContentVisitor : ContentOperator
    {
        public override void EnterContainer(ContentSink A_0)
        {
            // Opens a container with a fresh root group at the identity transform (scale 1, no
            // shear, no offset). Top-level groups and shapes are attached to this root.
            ContentGroup group = new ContentGroup();
            group.SetMatrix(new TransformMatrix(1, 0, 0, 1, 0, 0));
            this.stateStack.Push(group);
        }

        public override void LeaveContainer(ContentSink A_0)
        {
            // Pops the top group and writes it, so every PushState must be popped before this
            // runs, or an inner group is written in place of the root.
            this.writer.WriteGroup(this.stateStack.Pop() as ContentGroup);
        }

        public override void PushState(ContentGroup A_0)
        {
            // A group is attached to the root only while the root is alone on the stack; nested
            // groups are pushed so their depth is tracked but are attached to nothing.
            if (this.stateStack.Count == 1)
            {
                ((ContentGroup)this.stateStack.Peek()).Add(A_0);
            }
            this.stateStack.Push(A_0);
        }

        public override void PopState(ContentGroup A_0)
        {
            this.stateStack.Pop();
        }

        /// <summary>
        /// Images go straight into the layout, not into any group, and share the running count with
        /// shapes, taking the incremented value as their index.
        /// </summary>
        public override void AddImage(ImageBox A_0)
        {
            ((LayoutBase)this.GetLayout()).AddElement(new ImageElement(A_0, this.itemCount = this.itemCount + 1));
        }

        public override void AddItem(ShapeItem A_0)
        {
            int number;
            // A shape at top level joins the root group as well as being written.
            if (this.stateStack.Count == 1)
            {
                ((ContentGroup)this.stateStack.Peek()).Add(A_0);
            }
            ContentWriter contentWriter = this.GetWriter();
            ShapeItem item = A_0;
            // The counter goes up before writing, so numbers start at 1 and do not repeat between
            // the images and shapes of one visitor.
            this.itemCount = number = this.itemCount + 1;
            contentWriter.WriteItem(item, number);
        }

        public PageLayout GetLayout()
        {
            return this.layout;
        }

        public ContentWriter GetWriter()
        {
            return this.writer;
        }

        public ContentVisitor()
        {
            // The stack starts empty, so a PushState or AddItem before EnterContainer attaches
            // nothing.
            this.layout = new PageLayout();
            this.writer = new ContentWriter();
            this.stateStack = new Stack();
        }
    }


}
