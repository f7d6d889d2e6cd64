/*
 * Writes a timing node and its frames as nested namespaced elements through the shared writer, and
 * works out the key under which a picture's image entry is registered. WriteTimingNode opens the
 * outer element, hands each frame to WriteFrameTiming, adds the optional linear and path children,
 * and always ends with a bounds child; every StartElementInNamespace is matched by an EndElement,
 * so the nesting stays balanced. GetPictureMarkup finds the picture's owner and picks one image
 * dictionary from the owner's type. Header and footer pictures go through the headerFooters map
 * and the per-key dictionaries from EnsureNestedEntries. FindImageKey adds or reuses entries in
 * whichever dictionary it is given.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class DocumentFieldWriter : IDisposable
{
    /// <summary>
    /// Writes attributes only right after their element starts, and omits a child or attribute when
    /// its source value is null, zero or None. The same local key is passed to every name lookup.
    /// </summary>
    private void WriteTimingNode(TimingNode node)
    {
        int key = 4;
        writer.StartElementInNamespace(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        // None writes no attribute at all, so the default branch of ConvertPositionMode is not
        // reached from here.
        if (node.PositionMode != FlipKind.None)
        {
            writer.WriteQualifiedAttribute(BookmarkStart.b("", key), ConvertPositionMode(node.PositionMode));
        }
        writer.WriteQualifiedAttribute(BookmarkStart.b("", key), node.RotatesWithShape ? BookmarkStart.b("", key) : BookmarkStart.b("", key));

        // Container for the frames: it is opened and closed even when Frames is empty, so an empty
        // node still yields an empty child.
        writer.StartElementInNamespace(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        foreach (FrameTiming frame in node.Frames)
        {
            WriteFrameTiming(frame);
        }
        writer.EndElement();

        if (node.Linear != null)
        {
            writer.StartElementInNamespace(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
            // The angle is scaled by 60000 before writing, so an Angle of 45 is written as
            // 2700000.
            writer.WriteQualifiedAttribute(BookmarkStart.b("", key), (node.Linear.Angle * 60000).ToString());
            writer.WriteQualifiedAttribute(BookmarkStart.b("", key), node.Linear.IsScaled ? BookmarkStart.b("", key) : BookmarkStart.b("", key));
            writer.EndElement();
        }

        // The path element holds a nested rectangle element; the two EndElement calls below close
        // the rectangle first and then the path.
        if (node.Path != null)
        {
            writer.StartElementInNamespace(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
            writer.WriteQualifiedAttribute(BookmarkStart.b("", key), ConvertToggleState(node.Path.Kind));
            writer.StartElementInNamespace(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
            // Each side is multiplied by 1000 and written only when nonzero, so a Left of 25
            // becomes 25000 and a Left of 0 leaves the attribute out.
            if (node.Path.Left != 0)
            {
                writer.WriteQualifiedAttribute(BookmarkStart.b("", key), (node.Path.Left * 1000).ToString());
            }
            if (node.Path.Top != 0)
            {
                writer.WriteQualifiedAttribute(BookmarkStart.b("", key), (node.Path.Top * 1000).ToString());
            }
            if (node.Path.Right != 0)
            {
                writer.WriteQualifiedAttribute(BookmarkStart.b("", key), (node.Path.Right * 1000).ToString());
            }
            if (node.Path.Bottom != 0)
            {
                writer.WriteQualifiedAttribute(BookmarkStart.b("", key), (node.Path.Bottom * 1000).ToString());
            }
            writer.EndElement();
            writer.EndElement();
        }

        // The bounds element is written for every node, even when all four sides are zero and it
        // carries no attributes.
        writer.StartElementInNamespace(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        if (node.TileBounds.Left != 0)
        {
            writer.WriteQualifiedAttribute(BookmarkStart.b("", key), (node.TileBounds.Left * 1000).ToString());
        }
        if (node.TileBounds.Top != 0)
        {
            writer.WriteQualifiedAttribute(BookmarkStart.b("", key), (node.TileBounds.Top * 1000).ToString());
        }
        if (node.TileBounds.Right != 0)
        {
            writer.WriteQualifiedAttribute(BookmarkStart.b("", key), (node.TileBounds.Right * 1000).ToString());
        }
        if (node.TileBounds.Bottom != 0)
        {
            writer.WriteQualifiedAttribute(BookmarkStart.b("", key), (node.TileBounds.Bottom * 1000).ToString());
        }
        writer.EndElement();
        // Closes the outer element opened at the start, after all children have been written.
        writer.EndElement();
    }

    /// <summary>
    /// Writes one frame as an element with its position scaled by 1000, holding a color child; a
    /// Position of 50 is written as 50000.
    /// </summary>
    private void WriteFrameTiming(FrameTiming frame)
    {
        int key = 4;
        writer.StartElementInNamespace(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        writer.WriteQualifiedAttribute(BookmarkStart.b("", key), (frame.Position * 1000).ToString());
        writer.StartElementInNamespace(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        writer.WriteQualifiedAttribute(BookmarkStart.b("", key), ColorToHex(frame.Color));
        // Alpha 255 writes no alpha child. Any other value is multiplied by 1000 and given a
        // suffix, so an Alpha of 128 becomes 128000 followed by that suffix.
        if (frame.Alpha != 255)
        {
            writer.StartElementInNamespace(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
            writer.WriteQualifiedAttribute(BookmarkStart.b("", key), (frame.Alpha * 1000).ToString() + BookmarkStart.b("", key));
            writer.EndElement();
        }
        writer.EndElement();
        writer.EndElement();
    }

    /// <summary>
    /// Maps each flip kind to its attribute text; kinds other than Horizontal, Vertical and Both
    /// fall to the default value.
    /// </summary>
    private string ConvertPositionMode(FlipKind mode)
    {
        int key = 3;
        switch (mode)
        {
            case FlipKind.Horizontal:
                return BookmarkStart.b("", key);
            case FlipKind.Vertical:
                return BookmarkStart.b("", key);
            case FlipKind.Both:
                return BookmarkStart.b("", key);
            default:
                return BookmarkStart.b("", key);
        }
    }

    /// <summary>
    /// Circle and Rectangle each have their own value, and every other border kind gets the
    /// default.
    /// </summary>
    private string ConvertToggleState(PageBorderKind kind)
    {
        int key = 9;
        switch (kind)
        {
            case PageBorderKind.Circle:
                return BookmarkStart.b("", key);
            case PageBorderKind.Rectangle:
                return BookmarkStart.b("", key);
            default:
                return BookmarkStart.b("", key);
        }
    }

    /// <summary>
    /// Writes an element only when the object two siblings before the picture is a hyperlink field.
    /// If either of the two steps back finds no sibling, or that object is not such a field,
    /// nothing is written.
    /// </summary>
    private void WritePictureFields(DocPicture picture)
    {
        int key = 16;
        IDocumentObject sibling = picture;
        for (int i = 0; i < 2; i++)
        {
            sibling = sibling.PreviousSibling;
            if (sibling == null)
            {
                return;
            }
        }
        Field field = sibling as Field;
        if (field == null || field.Type != FieldType.FieldHyperlink)
        {
            return;
        }
        writer.StartElementInNamespace(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        writer.WriteFullAttribute(BookmarkStart.b("", key), BookmarkStart.b("", key), null, namespaceMap[BookmarkStart.b("", key)]);
        // Called between the start and end of the element, so anything it writes lands inside that
        // element.
        RecordHeaderFooterReference(field);
        writer.EndElement();
    }

    /// <summary>
    /// Returns an image key for the picture, chosen by the type of its owner. The owner is
    /// dereferenced without a null check, so the owner lookup must return an object. If the owner
    /// matches none of the types below, the name generated on the first line is returned and no
    /// dictionary gets the image.
    /// </summary>
    internal string GetPictureMarkup(DocPicture picture, bool fromOleObject, DocOleObject oleObject)
    {
        string imageKey = NextGeneratedName();
        IDocumentObject owner = fromOleObject ? FindOleContainer(oleObject) : GetPictureOwner(picture);
        TrackImageType(picture);

        if (owner is HeaderFooter)
        {
            return GetHeaderPictureKey(owner as HeaderFooter, picture);
        }
        // A picture one level below a header or footer is keyed through that header or footer,
        // like a direct child.
        if (owner.Owner != null && owner.Owner is HeaderFooter)
        {
            HeaderFooter headerFooter = owner.Owner as HeaderFooter;
            return GetHeaderPictureKey(headerFooter, picture);
        }

        if (owner is Section || owner is TextBox || owner is TableRow || owner is Paragraph
            || owner is SDTContent || owner is StructureDocumentTag)
        {
            imageKey = FindImageKey(EnsureBodyImages(), picture.ImageRecord);
        }
        if (owner is Footnote)
        {
            // Any footnote type other than Footnote is filed in the endnote images.
            if ((owner as Footnote).FootnoteType != FootnoteType.Footnote)
            {
                imageKey = FindImageKey(EnsureEndnoteImages(), picture.ImageRecord);
            }
            else
            {
                imageKey = FindImageKey(EnsureFootnoteImages(), picture.ImageRecord);
            }
        }
        if (owner is Comment)
        {
            imageKey = FindImageKey(EnsureFontEntries(), picture.ImageRecord);
        }
        return imageKey;
    }

    /// <summary>
    /// Reuses an existing key when the image is already a value in the dictionary; otherwise it
    /// generates a new name, adds the image under it and returns that name.
    /// </summary>
    private string FindImageKey(Dictionary<string, ImageEntry> images, ImageEntry image)
    {
        string imageKey = string.Empty;
        if (!images.ContainsValue(image))
        {
            imageKey = NextGeneratedName();
            images.Add(imageKey, image);
            return imageKey;
        }
        // Returns the first key whose value is the very same instance.
        foreach (string name in images.Keys)
        {
            if (ReferenceEquals(image, images[name]))
            {
                imageKey = name;
                break;
            }
        }
        return imageKey;
    }

    /// <summary>
    /// Adds the image under the given name in the nested dictionary of every key that maps to this
    /// header or footer, creating that dictionary on first use. Dictionary.Add throws if the name
    /// is already present under that key.
    /// </summary>
    private void RegisterHeaderFooter(string name, HeaderFooter headerFooter, ImageEntry image)
    {
        string headerKey = string.Empty;
        foreach (HeaderFooterType type in headerFooters.Keys)
        {
            Dictionary<string, HeaderFooter> entries = headerFooters[type];
            foreach (string entryKey in entries.Keys)
            {
                if (!ReferenceEquals(entries[entryKey], headerFooter))
                {
                    continue;
                }
                headerKey = entryKey;
                Dictionary<string, ImageEntry> images = null;
                if (!EnsureNestedEntries().ContainsKey(headerKey))
                {
                    images = new Dictionary<string, ImageEntry>();
                    images.Add(name, image);
                    EnsureNestedEntries().Add(headerKey, images);
                }
                else
                {
                    images = EnsureNestedEntries()[headerKey];
                    images.Add(name, image);
                }
            }
        }
    }

    /// <summary>
    /// Runs FindImageKey in the nested dictionary of every key that maps to this header or footer,
    /// creating the dictionary when it is missing. If several keys match, the key from the last
    /// match is returned. If none match, an empty string is returned and nothing is added.
    /// </summary>
    private string GetHeaderPictureKey(HeaderFooter headerFooter, DocPicture picture)
    {
        TrackImageType(picture);
        string imageKey = string.Empty;
        string headerKey = string.Empty;
        foreach (HeaderFooterType type in headerFooters.Keys)
        {
            Dictionary<string, HeaderFooter> entries = headerFooters[type];
            foreach (string entryKey in entries.Keys)
            {
                if (!ReferenceEquals(entries[entryKey], headerFooter))
                {
                    continue;
                }
                headerKey = entryKey;
                Dictionary<string, ImageEntry> images = null;
                if (!EnsureNestedEntries().ContainsKey(headerKey))
                {
                    images = new Dictionary<string, ImageEntry>();
                    imageKey = FindImageKey(images, picture.ImageRecord);
                    EnsureNestedEntries().Add(headerKey, images);
                }
                else
                {
                    images = EnsureNestedEntries()[headerKey];
                    imageKey = FindImageKey(images, picture.ImageRecord);
                }
            }
        }
        return imageKey;
    }

    /// <summary>
    /// Returns the first key, across all header and footer types, that maps to this exact instance,
    /// or null when none does.
    /// </summary>
    private string FindHeaderFooterKey(HeaderFooter headerFooter)
    {
        foreach (HeaderFooterType type in headerFooters.Keys)
        {
            Dictionary<string, HeaderFooter> entries = headerFooters[type];
            foreach (string entryKey in entries.Keys)
            {
                if (ReferenceEquals(entries[entryKey], headerFooter))
                {
                    return entryKey;
                }
            }
        }
        return null;
    }
}
