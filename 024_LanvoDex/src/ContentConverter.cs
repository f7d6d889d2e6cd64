/*
 * Turns a render context into an element group of lines and items. The constructor that takes a
 * context wraps each visible, nonzero-width box as a text fragment and indexes all of them in a
 * layout builder. It then clears text that is repeated inside an overlapping fragment of the same
 * style, removing the emptied fragments. FromDocument instead collects image elements,
 * straightening mirrored ones, and wraps each in a HeaderElement. StructureVisitor walks a context
 * through Accept, keeping a stack of shape groups, adding images to a root converter and text to a
 * resource registry. Both building paths suspend ElementStore while they work and then restore its
 * previous flag.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Word.Base;

internal partial class ContentConverter : ElementGroup
{
    internal ContentConverter()
    {
        // Used by FromDocument and by StructureVisitor, which fill the group afterwards through
        // AddElement.
        this.enabled = true;
    }

    internal override RectangleF FirstBounds()
    {
        return base.FirstBounds();
    }

    internal override void SetBounds(RectangleF bounds)
    {
        base.SetBounds(bounds);
    }

    /// <summary>
    /// The getter and setter share one name and differ only by parameter.
    /// </summary>
    internal bool IsEnabled()
    {
        return this.enabled;
    }
    internal void IsEnabled(bool value)
    {
        this.enabled = value;
    }

    /// <summary>
    /// Two fragments match when their styles are equal and their bounds overlap; the overlap test
    /// is given the second fragment's style.
    /// </summary>
    internal bool IsSameFragment(TextFragment first, TextFragment second)
    {
        return ElementStore.IsSameStyle(first.TextStyle(), second.TextStyle()) && ElementStore.IsOverlapping(first.Bounds(), second.Bounds(), second.TextStyle());
    }

    internal ContentConverter(RenderContext context)
    {
        enabled = true;
        ArrayList fragments = new ArrayList();
        LayoutBuilder builder = new LayoutBuilder();
        ArrayList items = new ArrayList();
        // Save the current suspend flag so the end of the constructor can put it back.
        bool suspended = ElementStore.IsSuspended();
        ElementStore.SetSuspended(true);
        ElementContainer container = context;
        int i = 0;
        while (i < container.ChildCount())
        {
            ElementBox box = container.ChildAt(i) as ElementBox;
            // Hidden boxes and boxes whose extent width is exactly zero are never turned into
            // fragments.
            if (box != null && !box.IsHidden() && this.HasWidth(box))
            {
                TextFragment fragment = new TextFragment(box);
                // Each index item carries its fragment, so a query hands back the fragments
                // themselves.
                items.Add(new LayoutBuilder.LayoutItem(RectangleF.FromLTRB(fragment.Bounds().Left, fragment.Bounds().Top, fragment.Bounds().Right, fragment.Bounds().Bottom), fragment));
                fragments.Add(fragment);
            }
            i++;
        }

        // The index is built once, after all fragments exist and before any query runs.
        builder.Build(items);
        foreach (TextFragment fragment in fragments)
        {
            // Fragments that were emptied while an earlier fragment was being compared are skipped
            // here.
            if (fragment.TextContent().Length == 0)
            {
                continue;
            }

            // Text made only of spaces is not compared, but it still reaches the update below and
            // is not removed.
            if (fragment.TextContent().Trim(new char[1] { ' ' }).Length > 0)
            {
                ArrayList hits = new ArrayList();
                builder.Query(RectangleF.FromLTRB(fragment.Bounds().Left, fragment.Bounds().Top, fragment.Bounds().Right, fragment.Bounds().Bottom), hits);
                if (hits.Count > 1)
                {
                    foreach (TextFragment other in hits)
                    {
                        // The query also returns the fragment itself, so it is skipped here.
                        if ((object)fragment != (object)other && this.IsSameFragment(fragment, other))
                        {
                            string text = fragment.TextContent().Trim(new char[1] { ' ' });
                            // If the other text lies inside this one, the other is cleared. For
                            // example, "Total 12" against "12" clears "12". Equal texts also take
                            // this branch, so the other fragment loses.
                            if (other.TextContent().Trim(new char[1] { ' ' }).Length > 0 && text.IndexOf(other.TextContent().Trim(new char[1] { ' ' })) != -1)
                            {
                                // An earlier fragment has already been updated by the loop, so
                                // clearing it is not enough and it is removed at once.
                                bool processed = other.TextContent().Length > 0 && fragments.IndexOf(other) < fragments.IndexOf(fragment);
                                other.ClearText();
                                if (processed)
                                {
                                    RectangleHelper.Remove((PageElement)other);
                                }
                            }
                            else if (other.TextContent().Trim(new char[1] { ' ' }).IndexOf(text) != -1)
                            {
                                fragment.ClearText();
                                // Once this fragment is empty, nothing further can be compared
                                // against it.
                                break;
                            }
                        }
                    }
                }
            }

            RectangleHelper.Update((PageElement)fragment, true);
            // A fragment that cleared itself above reaches this point with empty text and is
            // removed here; one cleared by an earlier fragment took the early continue and is
            // never updated.
            if (fragment.TextContent() == "")
            {
                RectangleHelper.Remove((PageElement)fragment);
            }
        }

        ElementStore.SetSuspended(suspended);
    }

    /// <summary>
    /// Runs a fresh StructureVisitor over the context; the caller reads the result through
    /// RootElement and Resources.
    /// </summary>
    internal static StructureVisitor CreateWriter(RenderContext context)
    {
        StructureVisitor visitor = new StructureVisitor();
        ((Brush)context).Accept((Visitor)visitor);
        return visitor;
    }

    /// <summary>
    /// When the first child is a ShapeGroup, only that group's children are scanned and the other
    /// top-level children are ignored.
    /// </summary>
    internal static ContentConverter FromDocument(RenderContext context)
    {
        ContentConverter converter = new ContentConverter();
        bool suspended = ElementStore.IsSuspended();
        ElementStore.SetSuspended(true);
        try
        {
        ElementContainer container = context;
        if (container.ChildCount() > 0 && container.ChildAt(0) is ShapeGroup)
        {
            container = container.ChildAt(0) as ElementContainer;
        }

        for (int i = 0; i < container.ChildCount(); i++)
        {
            ImageElement image = container.ChildAt(i) as ImageElement;
            if (image != null)
            {
                RectangleF clipBounds = image.ClipBounds();
                // Only images without clip bounds are straightened; clipped images are added as
                // they are.
                if (clipBounds.IsEmpty)
                {
                    image = NormalizeOrientation(image);
                }

                converter.AddElement(new HeaderElement(image));
            }
        }

        }
        finally
        {
            ElementStore.SetSuspended(suspended);
        }
        return converter;
    }

    /// <summary>
    /// Pict and any unlisted type are re-encoded as PNG.
    /// </summary>
    private static ImageFormat ToImageFormat(ImageTypeCore imageType)
    {
        switch (imageType)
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
    /// Any file format not listed here maps to PNG.
    /// </summary>
    private static ImageFormat ToImageFormat(FileFormat fileFormat)
    {
        switch (fileFormat)
        {
            case FileFormat.Emf:
                return ImageFormat.Emf;
            case FileFormat.Wmf:
                return ImageFormat.Wmf;
            case FileFormat.Bmp:
                return ImageFormat.Bmp;
            case FileFormat.Jpeg:
                return ImageFormat.Jpeg;
            case FileFormat.Tiff:
                return ImageFormat.Tiff;
            case FileFormat.Gif:
                return ImageFormat.Gif;
            default:
                return ImageFormat.Png;
        }
    }

    private static ImageElement NormalizeOrientation(ImageElement image)
    {
        // A negative width or height marks a mirrored image. A size of -100 by 50 gives FlipX.
        // Both negative gives a 180-degree turn. A negative height alone gives Rotate180FlipX,
        // which is a vertical flip.
        bool flipX = image.Size().Width < 0f;
        bool flipY = image.Size().Height < 0f;
        RotateFlipType rotateFlipType = RotateFlipType.RotateNoneFlipNone;
        if (flipX && flipY)
        {
            rotateFlipType = RotateFlipType.Rotate180FlipNone;
        }
        else if (flipX)
        {
            rotateFlipType = RotateFlipType.RotateNoneFlipX;
        }
        else if (flipY)
        {
            rotateFlipType = RotateFlipType.Rotate180FlipX;
        }

        // Images that are not mirrored are returned as the same object, without decoding.
        if (rotateFlipType == RotateFlipType.RotateNoneFlipNone)
        {
            return image;
        }

        ImageElement result;
        // The bytes are decoded, transformed and re-encoded in the format mapped from the image
        // type. The new element keeps the location and takes the absolute size.
        using (Image bitmap = Image.FromStream(new MemoryStream(image.ImageData())))
        {
            bitmap.RotateFlip(rotateFlipType);
            using (MemoryStream memoryStream = new MemoryStream())
            {
                bitmap.Save(memoryStream, ToImageFormat(image.ImageType()));
                result = new ImageElement(image.Location(), new SizeF(Math.Abs(image.Size().Width), Math.Abs(image.Size().Height)), memoryStream.ToArray());
            }
        }

        return result;
    }

    /// <summary>
    /// Appends every item of every line of the source, in row order then item order.
    /// </summary>
    internal void CopyChildrenFrom(ContentConverter source)
    {
        for (int row = 0; row < source.ElementCount(); row++)
        {
            for (int item = 0; item < source.LineAt(row).ItemCount(); item++)
            {
                this.AddElement(source.LineAt(row).ItemAt(item));
            }
        }
    }

    private bool HasWidth(ElementBox box)
    {
        // Negative widths pass this test; only an exact zero is rejected.
        return box.Extent().Width != 0f;
    }

    internal partial class StructureVisitor : Visitor
    {
        /// <summary>
        /// The root group with an identity transform is pushed first, so top-level content is at
        /// stack depth one.
        /// </summary>
        public override void VisitStart(RenderContext context)
        {
            ShapeGroup group = new ShapeGroup();
            group.SetTransform(new Matrix2(1f, 0f, 0f, 1f, 0f, 0f));
            groupStack.Push(group);
        }

        public override void VisitEnd(RenderContext context)
        {
            // Pops the root group and stores it in the registry, so pushes and pops during the
            // walk must balance.
            resources.Add(groupStack.Pop() as ShapeGroup);
        }

        public override void VisitGroup(ShapeGroup group)
        {
            // Only groups directly under the root group are attached to it. Pushing the group
            // makes its own children see a depth above one.
            if (groupStack.Count == 1)
            {
                ((ShapeGroup)groupStack.Peek()).Add((Brush)group);
            }

            groupStack.Push(group);
        }

        public override void PopGroup(ShapeGroup group)
        {
            // Pops the top of the stack whatever group is passed in.
            groupStack.Pop();
        }

        public override void VisitImage(ImageElement image)
        {
            // Images and text draw ids from one counter. Because of the pre-increment, the first
            // id is one above the counter's starting value.
            RootElement().AddElement(new HeaderElement(image, ++nextId));
        }

        public override void VisitText(TextElement text)
        {
            // Top-level text is attached to the root group, while every text element is registered
            // with an id.
            if (groupStack.Count == 1)
            {
                ((ShapeGroup)groupStack.Peek()).Add((Brush)text);
            }

            Resources().Add(text, ++nextId);
        }

        public ContentConverter RootElement()
        {
            return root;
        }

        public ResourceRegistry Resources()
        {
            return resources;
        }

        /// <summary>
        /// Each visitor starts with its own empty root converter, registry and stack.
        /// </summary>
        public StructureVisitor()
        {
            root = new ContentConverter();
            resources = new ResourceRegistry();
            groupStack = new Stack();
        }
    }
}
