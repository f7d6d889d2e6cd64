/*
 * Finds image references in part XML and links them to shapes. Each referenced part's bytes are
 * loaded into the document's image collection, and later references reuse the stored image.
 * CollectImageReferences scans a stream for attribute values on certain elements.
 * AssignImageReference picks which collected value a shape uses. ResolveShapeImage turns a
 * relation key into an ImageRecord stored in the shape's Relations map. ReadPictureWithFormat
 * applies any pending character format before reading a picture.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

internal partial class WordXmlReader : IDisposable
{
    private bool ResolveShapeImage(ShapeData A_0, string A_1)
    {
        string c;
        byte[] d;
        ImageRecord a;
        bool b;
        a = null;
        // b depends on how MarkupPrefix starts and is passed to LookupValue, which changes how A_1
        // is resolved.
        b = this.MarkupPrefix.StartsWith(ColumnCollection.b("", 13)) || this.MarkupPrefix.StartsWith(ColumnCollection.b("", 13));
        c = this.LookupValue(A_1, b, false);
        // IndexCounts maps a resolved part name to an image index, so a part referenced repeatedly
        // is added to Images once.
        if (!this.IndexCounts().ContainsKey(c))
        {
            d = this.ReadPartBytes(c);
            // Null or empty bytes add no image and no cache entry, so the method returns false.
            if (d != null && d.Length > 0)
            {
                a = this.document.Images.AddImage(d);
                this.IndexCounts().Add(c, a.ImageIndex());
            }
        }
        else
        {
            a = this.document.Images.GetImage(this.IndexCounts()[c]);
            // A cache hit increments the stored image's PageNumber by one.
            a.PageNumber(a.PageNumber() + 1);
        }

        // An existing relation key keeps its first image.
        if (a != null && !A_0.Relations().ContainsKey(A_1))
        {
            A_0.Relations().Add(A_1, a);
        }

        return a != null;
    }

    private List<string> CollectImageReferences(Stream A_0)
    {
        string d;
        string p;
        string s;
        XmlReader a;
        List<string> b;
        bool c;
        // Rewinds so the scan starts at the beginning, whatever was read before.
        A_0.Position = 0;
        a = XmlReaderFactory.Create(A_0);
        b = new List<string>();
        c = false;
        while (!a.EOF)
        {
            // c marks an element whose attributes were already added, so the check after the
            // branches does not add d again.
            c = false;
            a.Read();
            d = string.Empty;
            p = string.Empty;
            s = a.LocalName;
            if (s == ColumnCollection.b("", 7)
                || s == ColumnCollection.b("", 7)
                || s == ColumnCollection.b("", 7)
                || s == ColumnCollection.b("", 7)
                || s == ColumnCollection.b("", 7)
                || s == ColumnCollection.b("", 7)
                || s == ColumnCollection.b("", 7))
            {
                // attributeDefaults supplies the namespace URI for each attribute name.
                d = a.GetAttribute(ColumnCollection.b("", 7), this.attributeDefaults[ColumnCollection.b("", 7)]);
                p = a.GetAttribute(ColumnCollection.b("", 7), this.attributeDefaults[ColumnCollection.b("", 7)]);
            }
            else if (s == ColumnCollection.b("", 7))
            {
                d = a.GetAttribute(ColumnCollection.b("", 7), this.attributeDefaults[ColumnCollection.b("", 7)]);
            }
            else if (s == ColumnCollection.b("", 7))
            {
                // Each of the four attributes is appended when non-empty, in order; duplicates are
                // kept.
                d = a.GetAttribute(ColumnCollection.b("", 7), this.attributeDefaults[ColumnCollection.b("", 7)]);
                if (!string.IsNullOrEmpty(d))
                {
                    b.Add(d);
                }

                d = a.GetAttribute(ColumnCollection.b("", 7), this.attributeDefaults[ColumnCollection.b("", 7)]);
                if (!string.IsNullOrEmpty(d))
                {
                    b.Add(d);
                }

                d = a.GetAttribute(ColumnCollection.b("", 7), this.attributeDefaults[ColumnCollection.b("", 7)]);
                if (!string.IsNullOrEmpty(d))
                {
                    b.Add(d);
                }

                d = a.GetAttribute(ColumnCollection.b("", 7), this.attributeDefaults[ColumnCollection.b("", 7)]);
                if (!string.IsNullOrEmpty(d))
                {
                    b.Add(d);
                }

                c = true;
            }

            if (!string.IsNullOrEmpty(d) && !c)
            {
                b.Add(d);
            }

            if (!string.IsNullOrEmpty(p))
            {
                b.Add(p);
            }
        }

        return b;
    }

    private void AssignImageReference(ShapeData A_0, List<string> A_1)
    {
        string c = null;
        for (int a = 0, b = A_1.Count; a < b; a++)
        {
            // There is no break, so the last entry found in Flags wins; if none match,
            // ImageReference stays unchanged.
            c = A_1[a];
            if (!this.Flags().ContainsKey(c))
            {
                continue;
            }

            A_0.ImageReference = c;
        }
    }

    private ParagraphBase ReadPictureWithFormat(XmlReader A_0, DocPicture A_1)
    {
        if (this.characterFormat != null)
        {
            A_1.CharacterFormat.ImportContainer(this.characterFormat);
        }

        // Cleared even when null, so a pending format applies to this picture only.
        this.characterFormat = null;
        this.ReadPictureContent(A_0, A_1);
        return A_1;
    }
}
