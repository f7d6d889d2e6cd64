/*
 * Writes gradient-fill markup and hyperlink wrappers for pictures, and assigns relationship-style
 * keys to embedded images for the document exporter. WriteSettings writes one fill element and
 * calls WriteRecord once per gradient stop, with all names taken from BookmarkStart.b and
 * namespaceMap. GetPictureKey finds the part that contains a picture. Body, footnote and comment
 * images are then deduplicated into per-part dictionaries through GetOrAddImageKey. Header and
 * footer images are grouped per header/footer key in NestedStates(), which is found by scanning
 * the headerFooters map.
 */
using WelriTec;
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using System;
using System.Collections.Generic;

internal partial class DocumentExporter : IDisposable
{
    private void WriteSettings(ImageData2 fill)
    {
        int key = 1;
        writer.WriteStartElement(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        // The flip attribute is left out entirely when there is no flip, rather than written with
        // a default value.
        if (fill.GetFlip() != FlipOrientation.None)
        {
            writer.WriteAttributeString(BookmarkStart.b("", key), GetFlipName(fill.GetFlip()));
        }
        writer.WriteAttributeString(BookmarkStart.b("", key), fill.GetRotateWithShape() ? BookmarkStart.b("", key) : BookmarkStart.b("", key));

        // This stop-list element gets one child per stop from GetStops, in the order they are
        // returned, each written by WriteRecord.
        writer.WriteStartElement(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        foreach (GradientStop stop in fill.GetStops())
        {
            WriteRecord(stop);
        }
        writer.WriteEndElement();

        if (fill.GetLinearShade() != null)
        {
            writer.WriteStartElement(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
            // The angle is multiplied by 60000, so an angle of 45 is written as 2700000.
            writer.WriteAttributeString(BookmarkStart.b("", key), (fill.GetLinearShade().GetAngle() * 60000).ToString());
            writer.WriteAttributeString(BookmarkStart.b("", key), fill.GetLinearShade().IsScaled() ? BookmarkStart.b("", key) : BookmarkStart.b("", key));
            writer.WriteEndElement();
        }

        if (fill.GetPathShade() != null)
        {
            writer.WriteStartElement(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
            writer.WriteAttributeString(BookmarkStart.b("", key), GetGradientShadeName(fill.GetPathShade().GetShadeType()));
            // This nested element holds the path shade's edge offsets, each scaled by 1000 (for
            // example 50 becomes 50000). Zero edges are omitted.
            writer.WriteStartElement(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
            if (fill.GetPathShade().GetLeft() != 0)
            {
                writer.WriteAttributeString(BookmarkStart.b("", key), (fill.GetPathShade().GetLeft() * 1000).ToString());
            }
            if (fill.GetPathShade().GetTop() != 0)
            {
                writer.WriteAttributeString(BookmarkStart.b("", key), (fill.GetPathShade().GetTop() * 1000).ToString());
            }
            if (fill.GetPathShade().GetRight() != 0)
            {
                writer.WriteAttributeString(BookmarkStart.b("", key), (fill.GetPathShade().GetRight() * 1000).ToString());
            }
            if (fill.GetPathShade().GetBottom() != 0)
            {
                writer.WriteAttributeString(BookmarkStart.b("", key), (fill.GetPathShade().GetBottom() * 1000).ToString());
            }
            // The first end closes the inner offset element and the second closes the path-shade
            // element.
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        writer.WriteStartElement(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        // The tile rectangle follows the same rule as the path offsets: scaled by 1000 and skipped
        // when zero. Its attributes are written in the order right, top, left, bottom.
        if (fill.GetTileRect().GetRight() != 0)
        {
            writer.WriteAttributeString(BookmarkStart.b("", key), (fill.GetTileRect().GetRight() * 1000).ToString());
        }
        if (fill.GetTileRect().GetTop() != 0)
        {
            writer.WriteAttributeString(BookmarkStart.b("", key), (fill.GetTileRect().GetTop() * 1000).ToString());
        }
        if (fill.GetTileRect().GetLeft() != 0)
        {
            writer.WriteAttributeString(BookmarkStart.b("", key), (fill.GetTileRect().GetLeft() * 1000).ToString());
        }
        if (fill.GetTileRect().GetBottom() != 0)
        {
            writer.WriteAttributeString(BookmarkStart.b("", key), (fill.GetTileRect().GetBottom() * 1000).ToString());
        }
        writer.WriteEndElement();
        // This final end closes the outer fill element opened at the top of the method.
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one gradient stop as a stop element containing a colour element. The colour element
    /// holds an optional alpha child.
    /// </summary>
    private void WriteRecord(GradientStop stop)
    {
        int key = 2;
        writer.WriteStartElement(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        // The position is scaled by 1000, so a position of 50 is written as 50000.
        writer.WriteAttributeString(BookmarkStart.b("", key), (stop.GetPosition() * 1000).ToString());
        writer.WriteStartElement(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        writer.WriteAttributeString(BookmarkStart.b("", key), ColorToRgbString(stop.GetColor()));
        // An alpha of 255 writes no alpha child. Otherwise the alpha is scaled by 1000 and a
        // suffix from BookmarkStart.b is appended, so 128 becomes "128000" followed by that
        // suffix.
        if (stop.GetAlpha() != 255)
        {
            writer.WriteStartElement(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
            writer.WriteAttributeString(BookmarkStart.b("", key), (stop.GetAlpha() * 1000).ToString() + BookmarkStart.b("", key));
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private string GetFlipName(FlipOrientation flip)
    {
        int key = 11;
        // FlipOrientation.None and any value not listed fall to the default branch.
        switch (flip)
        {
            case FlipOrientation.Horizontal:
                return BookmarkStart.b("", key);
            case FlipOrientation.Vertical:
                return BookmarkStart.b("", key);
            case FlipOrientation.Both:
                return BookmarkStart.b("", key);
            default:
                return BookmarkStart.b("", key);
        }
    }

    /// <summary>
    /// Circle and Rectangle have their own names, and every other shade type shares the default
    /// name.
    /// </summary>
    private string GetGradientShadeName(GradientShadeType shadeType)
    {
        int key = 18;
        switch (shadeType)
        {
            case GradientShadeType.Circle:
                return BookmarkStart.b("", key);
            case GradientShadeType.Rectangle:
                return BookmarkStart.b("", key);
            default:
                return BookmarkStart.b("", key);
        }
    }

    private void WritePicture2(DocPicture picture)
    {
        int key = 5;
        IDocumentObject item = picture;
        // Steps back two siblings from the picture. If the picture has fewer than two previous
        // siblings, item ends as null and nothing is written.
        for (int i = 0; i < 2; i++)
        {
            item = item.PreviousSibling;
            if (item == null)
            {
                break;
            }
        }
        if (item == null || !(item is Field))
        {
            return;
        }
        // Only a hyperlink field exactly two siblings before the picture produces the wrapper
        // element. Any other object there leaves the output unchanged.
        Field field = item as Field;
        if (field.Type != FieldType.FieldHyperlink)
        {
            return;
        }
        writer.WriteStartElement(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        // The fourth argument comes from namespaceMap and the namespace argument is null.
        writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), null, namespaceMap[BookmarkStart.b("", key)]);
        // The field's data is written inside the wrapper element before it is closed.
        CollectFieldData(field);
        writer.WriteEndElement();
    }

    internal string GetPictureKey(DocPicture picture, bool isOleObject, DocOleObject oleObject)
    {
        // A fresh id is taken up front. A container that matches none of the branches below
        // returns this id without storing the image anywhere.
        string imageKey = NextIdName();
        IDocumentObject container = isOleObject ? GetOleContainer(oleObject) : GetPictureContainer(picture);
        TrackPictureKind(picture);
        if (container is HeaderFooter)
        {
            imageKey = GetHeaderFooterImageKey(container as HeaderFooter, picture);
            return imageKey;
        }
        // A container whose Owner is a header or footer is treated the same as a header or footer
        // container.
        if (container.Owner != null && container.Owner is HeaderFooter)
        {
            HeaderFooter headerFooter = container.Owner as HeaderFooter;
            imageKey = GetHeaderFooterImageKey(headerFooter, picture);
            return imageKey;
        }
        if (container is Section || container is TextBox || container is TableRow || container is Paragraph
            || container is SDTContent || container is StructureDocumentTag)
        {
            // Body-level containers all share the Templates() dictionary, so the same image record
            // used twice in the body gets one key.
            imageKey = GetOrAddImageKey(Templates(), picture.ImageRecord);
        }
        if (container is Footnote)
        {
            // Footnotes whose type is not FootnoteType.Footnote are stored in Backups(), and the
            // rest in Sources().
            if ((container as Footnote).FootnoteType != FootnoteType.Footnote)
            {
                imageKey = GetOrAddImageKey(Backups(), picture.ImageRecord);
            }
            else
            {
                imageKey = GetOrAddImageKey(Sources(), picture.ImageRecord);
            }
        }
        if (container is Comment)
        {
            imageKey = GetOrAddImageKey(NamedStates(), picture.ImageRecord);
        }
        return imageKey;
    }

    /// <summary>
    /// Returns the existing key for an image already in the dictionary. Otherwise it stores the
    /// image under a new NextIdName id, so each image is stored once per dictionary. The lookup is
    /// a linear scan over all entries.
    /// </summary>
    private string GetOrAddImageKey(Dictionary<string, EmbeddedImage> images, EmbeddedImage image)
    {
        string imageKey = string.Empty;
        if (!images.ContainsValue(image))
        {
            imageKey = NextIdName();
            images.Add(imageKey, image);
            return imageKey;
        }
        // ContainsValue has already found the image, so this scan finds the key it is stored
        // under.
        foreach (string name in images.Keys)
        {
            if (images[name] == image)
            {
                imageKey = name;
                break;
            }
        }
        return imageKey;
    }

    /// <summary>
    /// Adds an image under every header/footer key that maps to the given HeaderFooter. The inner
    /// dictionary in NestedStates() is created on first use. Nothing is added if the header/footer
    /// is not in headerFooters. Dictionary.Add throws if imageKey is already present in that inner
    /// dictionary.
    /// </summary>
    private void RegisterHeaderFooterImage(string imageKey, HeaderFooter headerFooter, EmbeddedImage image)
    {
        string headerFooterKey = string.Empty;
        foreach (HeaderFooterType type in headerFooters.Keys)
        {
            Dictionary<string, HeaderFooter> items = headerFooters[type];
            foreach (string name in items.Keys)
            {
                if (items[name] != headerFooter)
                {
                    continue;
                }
                headerFooterKey = name;
                Dictionary<string, EmbeddedImage> images = null;
                if (NestedStates().ContainsKey(headerFooterKey))
                {
                    images = NestedStates()[headerFooterKey];
                    images.Add(imageKey, image);
                }
                else
                {
                    images = new Dictionary<string, EmbeddedImage>();
                    images.Add(imageKey, image);
                    NestedStates().Add(headerFooterKey, images);
                }
            }
        }
    }

    /// <summary>
    /// Like RegisterHeaderFooterImage, but deduplicates through GetOrAddImageKey and returns the
    /// key. If the header/footer is not found, it returns an empty string. If it matches under
    /// several types, the key from the last match is returned.
    /// </summary>
    private string GetHeaderFooterImageKey(HeaderFooter headerFooter, DocPicture picture)
    {
        TrackPictureKind(picture);
        string imageKey = string.Empty;
        string headerFooterKey = string.Empty;
        foreach (HeaderFooterType type in headerFooters.Keys)
        {
            Dictionary<string, HeaderFooter> items = headerFooters[type];
            foreach (string name in items.Keys)
            {
                if (items[name] != headerFooter)
                {
                    continue;
                }
                headerFooterKey = name;
                Dictionary<string, EmbeddedImage> images = null;
                if (NestedStates().ContainsKey(headerFooterKey))
                {
                    images = NestedStates()[headerFooterKey];
                    imageKey = GetOrAddImageKey(images, picture.ImageRecord);
                }
                else
                {
                    images = new Dictionary<string, EmbeddedImage>();
                    imageKey = GetOrAddImageKey(images, picture.ImageRecord);
                    NestedStates().Add(headerFooterKey, images);
                }
            }
        }
        return imageKey;
    }

    /// <summary>
    /// Returns the first key that maps to this HeaderFooter, searching type by type, or null when
    /// none does.
    /// </summary>
    private string FindHeaderFooterKey(HeaderFooter headerFooter)
    {
        foreach (HeaderFooterType type in headerFooters.Keys)
        {
            Dictionary<string, HeaderFooter> items = headerFooters[type];
            foreach (string name in items.Keys)
            {
                if (items[name] == headerFooter)
                {
                    return name;
                }
            }
        }
        return null;
    }
}
