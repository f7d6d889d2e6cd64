/*
 * Emits gradient-fill markup and picture hyperlink markup through the shared xmlWriter, and
 * assigns ids to picture images. WriteGradientFill writes one nested element per stop through
 * WriteGradientStop, then optional child elements, and relies on the two string-mapping helpers
 * for enum values. GetPictureImageId finds the container of a picture or OLE object and picks an
 * id store by container type. GetOrAddImageId then reuses or creates an id in the chosen
 * dictionary. RegisterHeaderFooterEntry records an image under every header/footer key whose entry
 * points at a given header/footer.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Core.DataStreamParser.Escher;

#region sprố

internal partial class sprố : IDisposable
{
    #region *来自类 sprố 的私有方法*

    private void WriteGradientFill(ElementNode2 gradient)
    {
        // Every start element opened here is closed by the final WriteEndElement, so each optional
        // block below must leave the nesting balanced.
        xmlWriter.WriteStartElement(BookmarkStart.b("", 4), BookmarkStart.b("", 4));
        // A zero value writes no attribute, so the mapping helper is only called for nonzero
        // values.
        if (gradient.ᜁ() != 0)
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 4), FlipOrientationToString(gradient.ᜁ()));
        }
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 4), gradient.ᜅ() ? BookmarkStart.b("", 4) : BookmarkStart.b("", 4));
        xmlWriter.WriteStartElement(BookmarkStart.b("", 4), BookmarkStart.b("", 4));
        // Stops are written in the order the collection returns them, inside one wrapping element
        // that closes right after the loop.
        foreach (ShapeProperty item in gradient.ᜂ())
        {
            WriteGradientStop(item);
        }
        xmlWriter.WriteEndElement();

        if (gradient.ᜄ() != null)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", 4), BookmarkStart.b("", 4));
            // The stored value is scaled by 60000 before writing; for example 45 is written as
            // "2700000".
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 4), (gradient.ᜄ().ᜀ() * 60000).ToString());
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 4), gradient.ᜄ().ᜁ() ? BookmarkStart.b("", 4) : BookmarkStart.b("", 4));
            xmlWriter.WriteEndElement();
        }

        // This block opens two elements and closes both, so nothing it writes is left open for the
        // element that follows.
        if (gradient.ᜃ() != null)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", 4), BookmarkStart.b("", 4));
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 4), GradientShadeTypeToString(gradient.ᜃ().ᜄ()));
            xmlWriter.WriteStartElement(BookmarkStart.b("", 4), BookmarkStart.b("", 4));
            // Each of the four values is scaled by 1000 and written only when nonzero; for example
            // 50 becomes "50000", and 0 adds no attribute.
            if (gradient.ᜃ().ᜁ() != 0)
            {
                xmlWriter.WriteAttributeString(BookmarkStart.b("", 4), (gradient.ᜃ().ᜁ() * 1000).ToString());
            }
            if (gradient.ᜃ().ᜂ() != 0)
            {
                xmlWriter.WriteAttributeString(BookmarkStart.b("", 4), (gradient.ᜃ().ᜂ() * 1000).ToString());
            }
            if (gradient.ᜃ().ᜃ() != 0)
            {
                xmlWriter.WriteAttributeString(BookmarkStart.b("", 4), (gradient.ᜃ().ᜃ() * 1000).ToString());
            }
            if (gradient.ᜃ().ᜀ() != 0)
            {
                xmlWriter.WriteAttributeString(BookmarkStart.b("", 4), (gradient.ᜃ().ᜀ() * 1000).ToString());
            }
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }

        // Unlike the two blocks above, this element is always written, even when all four values
        // are zero and it gets no attributes.
        xmlWriter.WriteStartElement(BookmarkStart.b("", 4), BookmarkStart.b("", 4));
        if (gradient.ᜀ().ᜃ() != 0)
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 4), (gradient.ᜀ().ᜃ() * 1000).ToString());
        }
        if (gradient.ᜀ().ᜂ() != 0)
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 4), (gradient.ᜀ().ᜂ() * 1000).ToString());
        }
        if (gradient.ᜀ().ᜁ() != 0)
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 4), (gradient.ᜀ().ᜁ() * 1000).ToString());
        }
        if (gradient.ᜀ().ᜀ() != 0)
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 4), (gradient.ᜀ().ᜀ() * 1000).ToString());
        }
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }

    private void WriteGradientStop(ShapeProperty stop)
    {
        xmlWriter.WriteStartElement(BookmarkStart.b("", 10), BookmarkStart.b("", 10));
        // The position value is scaled by 1000, so 25 is written as "25000".
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 10), (stop.ᜂ() * 1000).ToString());
        stop.ᜁ();
        xmlWriter.WriteStartElement(BookmarkStart.b("", 10), BookmarkStart.b("", 10));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 10), ColorToHexString(stop.ᜁ()));
        // A value of 0xFF writes no nested element; any other value, say 128, is written as
        // "128000" followed by a fixed suffix string.
        if (stop.ᜀ() != 0xFF)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", 10), BookmarkStart.b("", 10));
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 10), (stop.ᜀ() * 1000).ToString() + BookmarkStart.b("", 10));
            xmlWriter.WriteEndElement();
        }
        // The first end closes the color element opened above and the second closes the stop
        // element.
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }

    private string FlipOrientationToString(FlipOrientation orientation)
    {
        // Values with no matching case fall through to the default string.
        switch (orientation)
        {
            case FlipOrientation.Horizontal:
                return BookmarkStart.b("", 2);
            case FlipOrientation.Vertical:
                return BookmarkStart.b("", 2);
            case FlipOrientation.Both:
                return BookmarkStart.b("", 2);
            default:
                return BookmarkStart.b("", 2);
        }
    }

    private string GradientShadeTypeToString(GradientShadeType shadeType)
    {
        switch (shadeType)
        {
            case GradientShadeType.Circle:
                return BookmarkStart.b("", 13);
            case GradientShadeType.Rectangle:
                return BookmarkStart.b("", 13);
            default:
                return BookmarkStart.b("", 13);
        }
    }

    private void WritePictureHyperlink(DocPicture picture)
    {
        // Steps back at most two siblings; the object two places before the picture is the only
        // one tested for a hyperlink field.
        IDocumentObject sibling = picture;
        int i = 0;
        while (i < 2)
        {
            sibling = sibling.PreviousSibling;
            if (sibling == null)
            {
                break;
            }
            i++;
        }
        // When fewer than two previous siblings exist, nothing is written.
        if (sibling == null)
        {
            return;
        }
        Field field = sibling as Field;
        if (field != null && field.Type == FieldType.FieldHyperlink)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", 14), BookmarkStart.b("", 14));
            // The overload takes prefix, local name, namespace and value; the namespace is passed
            // as null.
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 14), BookmarkStart.b("", 14), null, BookmarkStart.b("", 14));
            WriteFieldAttributes(field);
            xmlWriter.WriteEndElement();
        }
    }

    private string GetPictureImageId(DocPicture picture, bool isOleObject, DocOleObject oleObject)
    {
        // A fresh id is taken at the start and is returned unchanged when the container matches
        // none of the types tested below.
        string empty = NextFormattedId();
        IDocumentObject iDocumentObject;
        HeaderFooter header = null;
        if (isOleObject)
        {
            iDocumentObject = GetOleContainer(oleObject);
        }
        else
        {
            iDocumentObject = GetPictureContainer(picture);
        }
        // Runs for every picture before routing, including pictures that take the header/footer
        // path.
        TrackPictureType(picture);
        // Header/footer containers, held directly or as the owner, take their id from
        // GetHeaderImageId and return early, so the stores below are skipped.
        if (iDocumentObject is HeaderFooter)
        {
            header = (iDocumentObject as HeaderFooter);
            empty = GetHeaderImageId(header, picture);
            return empty;
        }
        if (iDocumentObject.Owner != null && iDocumentObject.Owner is HeaderFooter)
        {
            header = iDocumentObject.Owner as HeaderFooter;
            empty = GetHeaderImageId(header, picture);
            return empty;
        }
        if (iDocumentObject is Section || iDocumentObject is TextBox || iDocumentObject is TableRow || iDocumentObject is Paragraph || iDocumentObject is SDTContent)
        {
            empty = GetOrAddImageId(dpt(), picture.ImageRecord);
        }
        if (iDocumentObject is Footnote)
        {
            // Footnote-type notes use the dpv() store and every other note type uses dpw().
            if ((iDocumentObject as Footnote).FootnoteType == FootnoteType.Footnote)
            {
                empty = GetOrAddImageId(dpv(), picture.ImageRecord);
            }
            else
            {
                empty = GetOrAddImageId(dpw(), picture.ImageRecord);
            }
        }
        if (iDocumentObject is Comment)
        {
            empty = GetOrAddImageId(dpx(), picture.ImageRecord);
        }
        return empty;
    }

    /// <summary>
    /// When an image is already present, its existing key is returned so repeated images share one
    /// id; otherwise a new id is added. Lookup is a linear scan over the keys.
    /// </summary>
    private string GetOrAddImageId(Dictionary<string, ImageEntry> images, ImageEntry image)
    {
        string text = string.Empty;
        if (images.ContainsValue(image))
        {
            foreach (string key in images.Keys)
            {
                if (image == images[key])
                {
                    text = key;
                    break;
                }
            }
        }
        else
        {
            text = NextFormattedId();
            images.Add(text, image);
        }
        return text;
    }

    /// <summary>
    /// The same header/footer may be registered under several keys and type groups; the image is
    /// added under every matching key.
    /// </summary>
    private void RegisterHeaderFooterEntry(string imageId, HeaderFooter headerFooter, ImageEntry image)
    {
        string text = string.Empty;
        foreach (HeaderFooterType key in headerFooterImages.Keys)
        {
            Dictionary<string, HeaderFooter> dictionary = headerFooterImages[key];
            foreach (string item in dictionary.Keys)
            {
                if (dictionary[item] == headerFooter)
                {
                    text = item;
                    // Dictionary.Add throws when imageId is already present for that key, so each
                    // id must be registered only once per key.
                    if (dqa().ContainsKey(text))
                    {
                        dqa()[text].Add(imageId, image);
                        continue;
                    }
                    // The first image for a key creates its inner dictionary; continue above skips
                    // this creation when the dictionary already exists.
                    Dictionary<string, ImageEntry> dictionary2 = new Dictionary<string, ImageEntry>();
                    dictionary2.Add(imageId, image);
                    dqa().Add(text, dictionary2);
                }
            }
        }
    }
    #endregion
}
#endregion
