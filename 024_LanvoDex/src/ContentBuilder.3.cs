/*
 * ContentBuilder is an ElementContainer of layout elements built from a content tree. The
 * constructor that takes content turns the boxes that have width into TextLines and puts them in a
 * SpatialIndex. Where two lines overlap and match on font and position, it clears the one whose
 * trimmed text lies inside the other's, then places each line. FromContent instead wraps the
 * tree's ImageData children as ImageFragments. Images whose size is negative are flipped upright
 * first. Both paths switch TextLayout mode to true and then set it back to its earlier value. The
 * nested ContentRenderer is a visitor that keeps a stack of ElementLists and a running counter.
 */
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Word.Base;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal class ContentBuilder : ElementContainer
{
    /// <summary>
    /// The visitor sends images to its own ContentBuilder and text keys to its ElementCollector.
    /// Both kinds are numbered from one shared counter, so the first item of either kind gets 1.
    /// </summary>
    internal class ContentRenderer : ContentVisitor
    {
        private ContentBuilder builder;
        private ElementCollector collector;
        private Stack states;
        private int counter;

        /// <summary>
        /// Opens a new base level with an identity transform (1,0,0,1,0,0). The matching Restore
        /// takes it back off.
        /// </summary>
        public override void Save(ElementVisitor visitor)
        {
            ElementList list = new ElementList();
            list.SetTransform(new AffineMatrix(1f, 0f, 0f, 1f, 0f, 0f));
            this.states.Push(list);
        }
        public override void Restore(ElementVisitor visitor)
        {
            // Whatever list is on top when Restore runs becomes the collector's item set.
            this.collector.SetItems(this.states.Pop() as ElementList);
        }
        public override void PushState(ElementList list)
        {
            // A nested list is attached only when the base list is the sole entry on the stack.
            // Lists pushed deeper are tracked on the stack but are not added to any parent.
            if (this.states.Count == 1)
            {
                ((ElementList)this.states.Peek()).Add(list);
            }
            this.states.Push(list);
        }
        public override void PopState(ElementList list)
        {
            // Removes the top list whatever list is passed in.
            this.states.Pop();
        }
        public override void AddImage(ImageData image)
        {
            ((ElementContainer)this.GetBuilder()).Add((LayoutElement)new ImageFragment(image, ++this.counter));
        }
        public override void ShowText(ElementKey key)
        {
            // Only keys shown at the base level are recorded in the base list. The collector still
            // gets every key.
            if (this.states.Count == 1)
            {
                ((ElementList)this.states.Peek()).Add(key);
            }
            ElementCollector target = this.GetCollector();
            target.AddItem(key, ++this.counter);
        }
        [System.Runtime.CompilerServices.SpecialName]
        public ContentBuilder GetBuilder()
        {
            return this.builder;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public ElementCollector GetCollector()
        {
            return this.collector;
        }
        public ContentRenderer()
        {
            // Each renderer starts with a new, enabled ContentBuilder, an empty collector and an
            // empty stack.
            this.builder = new ContentBuilder();
            this.collector = new ElementCollector();
            this.states = new Stack();
        }
    }

    private bool enabled;

    internal ContentBuilder()
    {
        this.enabled = true;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsEnabled()
    {
        return this.enabled;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetEnabled(bool value)
    {
        this.enabled = value;
    }
    internal bool IsSameLine(TextLine first, TextLine second)
    {
        // Two lines count as the same only when their fonts match and their bounds match, with the
        // bounds test using the second line's font.
        return TextLayout.Matches(first.Font(), second.Font()) && TextLayout.Matches(first.Bounds(), second.Bounds(), second.Font());
    }
    internal ContentBuilder(ElementVisitor content)
    {
        this.enabled = true;
        ArrayList lines = new ArrayList();
        SpatialIndex index = new SpatialIndex();
        ArrayList entries = new ArrayList();
        bool mode = TextLayout.GetMode();
        TextLayout.SetMode(true);
        ContentGroup group = content;
        for (int i = 0; i < group.GetCount(); i++)
        {
            // Children that are not LayoutBoxes, and boxes of zero width, never become lines or
            // index entries.
            LayoutBox box = group.GetChild(i) as LayoutBox;
            if (box == null || !this.HasWidth(box))
            {
                continue;
            }
            TextLine line = new TextLine(box);
            entries.Add(new SpatialIndex.LayoutEntry(RectangleF.FromLTRB(line.Bounds().Left, line.Bounds().Top, line.Bounds().Right, line.Bounds().Bottom), line));
            lines.Add(line);
        }
        // The index has to be built from all entries before the second loop queries it.
        index.Build(entries);
        foreach (TextLine line in lines)
        {
            // Lines with empty content are neither placed nor checked for overlap.
            if (line.Content().Length == 0)
            {
                continue;
            }
            if (line.Content().Trim(new char[] { ' ' }).Length > 0)
            {
                ArrayList candidates = new ArrayList();
                index.Query(RectangleF.FromLTRB(line.Bounds().Left, line.Bounds().Top, line.Bounds().Right, line.Bounds().Bottom), candidates);
                // The overlap check runs only when the query returns more than one candidate.
                if (candidates.Count > 1)
                {
                    foreach (TextLine other in candidates)
                    {
                        if ((object)line != (object)other && this.IsSameLine(line, other))
                        {
                            string text = line.Content().Trim(new char[] { ' ' });
                            // If this line reads "Total 42" and a matching line reads "42", the
                            // other line is cleared. If this line is "42" and the other is "Total
                            // 42", this line is cleared and the search stops. Identical texts
                            // clear the other line.
                            if (other.Content().Trim(new char[] { ' ' }).Length > 0 && text.IndexOf(other.Content().Trim(new char[] { ' ' })) != -1)
                            {
                                other.ClearLayout();
                            }
                            else if (other.Content().Trim(new char[] { ' ' }).IndexOf(text) != -1)
                            {
                                line.ClearLayout();
                                break;
                            }
                        }
                    }
                }
            }
            ElementPlacer.Place((LayoutElement)line, true);
            // A line whose content is empty after placement is taken out again.
            if (line.Content() == "")
            {
                ElementPlacer.Remove((LayoutElement)line);
            }
        }
        TextLayout.SetMode(mode);
    }
    internal static ContentBuilder.ContentRenderer CreateRenderer(ElementVisitor content)
    {
        ContentBuilder.ContentRenderer renderer = new ContentBuilder.ContentRenderer();
        ((ContentNode)content).Accept(renderer);
        return renderer;
    }
    internal static ContentBuilder FromContent(ElementVisitor content)
    {
        ContentBuilder builder = new ContentBuilder();
        bool mode = TextLayout.GetMode();
        TextLayout.SetMode(true);
        try
        {
        ContentGroup group = content;
        // When the first child is an ElementList, only that list's children are scanned. Its
        // siblings are ignored.
        if (group.GetCount() > 0 && group.GetChild(0) is ElementList)
        {
            group = group.GetChild(0) as ContentGroup;
        }
        for (int i = 0; i < group.GetCount(); i++)
        {
            ImageData image = group.GetChild(i) as ImageData;
            if (image == null)
            {
                continue;
            }
            RectangleF bounds = image.GetBounds();
            // Images with empty bounds pass through NormalizeImage. That method changes only
            // images with a negative width or height.
            if (bounds.IsEmpty)
            {
                image = ContentBuilder.NormalizeImage(image);
            }
            ((ElementContainer)builder).Add((LayoutElement)new ImageFragment(image));
        }
        }
        finally
        {
            TextLayout.SetMode(mode);
        }
        return builder;
    }
    /// <summary>
    /// Pict and unknown types map to PNG, since there is no matching System.Drawing format.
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
    private static ImageData NormalizeImage(ImageData image)
    {
        // A negative width or height marks a mirrored image. Both negative means a 180° turn,
        // height alone means a vertical flip (Rotate180FlipX), and width alone means a horizontal
        // flip.
        bool flipWidth = image.GetSize().Width < 0f;
        bool flipHeight = image.GetSize().Height < 0f;
        System.Drawing.RotateFlipType rotateFlipType = System.Drawing.RotateFlipType.RotateNoneFlipNone;
        if (flipWidth && flipHeight)
        {
            rotateFlipType = System.Drawing.RotateFlipType.Rotate180FlipNone;
        }
        else if (flipHeight)
        {
            rotateFlipType = System.Drawing.RotateFlipType.Rotate180FlipX;
        }
        else if (flipWidth)
        {
            rotateFlipType = System.Drawing.RotateFlipType.RotateNoneFlipX;
        }
        if (rotateFlipType == System.Drawing.RotateFlipType.RotateNoneFlipNone)
        {
            // Images that are not mirrored are returned as the same object, without decoding.
            return image;
        }
        using (System.Drawing.Image picture = System.Drawing.Image.FromStream(new MemoryStream(image.GetBytes())))
        {
            picture.RotateFlip(rotateFlipType);
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // The image is re-encoded in the format matching its own type. For a size of
                // (-100, 50), the image is flipped on X and stored with size (100, 50) at the same
                // location.
                picture.Save(memoryStream, ContentBuilder.ToImageFormat(image.GetImageType()));
                return new ImageData(image.GetLocation(), new System.Drawing.SizeF(System.Math.Abs(image.GetSize().Width), System.Math.Abs(image.GetSize().Height)), memoryStream.ToArray());
            }
        }
    }
    internal void CopyFrom(ContentBuilder source)
    {
        // Every item of every source group is added in group order, then item order, as the same
        // item objects.
        for (int group = 0; group < source.GetGroupCount(); group++)
        {
            for (int i = 0; i < ((ElementContainer)source).GetGroup(group).GetCount(); i++)
            {
                ((ElementContainer)this).Add(((ElementContainer)source).GetGroup(group).GetItem(i));
            }
        }
    }
    private bool HasWidth(LayoutBox box)
    {
        // Only a width of exactly zero is rejected, so boxes with negative width still pass.
        return box.GetSize().Width != 0f;
    }
}
