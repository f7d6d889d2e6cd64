/*
 * Writes the fill-related VML markup for a text box's background into the package's XML writer.
 * WriteFill picks one path: a pattern fill goes through WritePatternFill, a picture or texture
 * through WriteImage, and a gradient through WriteGradient. A pattern that carries image bytes
 * first registers its picture, and RewriteXml then copies the pattern XML, putting the picture key
 * into matching attributes. Images in a section and in a header or footer are registered through
 * different lookups, so the owner must be known before the relationship attribute is written.
 */
using System;
using System.Text;
using System.Xml;
using System.IO;

using WelriTec;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class DocxPackageWriter : IDisposable
{
    // Methods
    private void WriteItems(PathPoint2[] A_0, bool A_1)
    {
        this.writer.WriteStartElement(BookmarkStart.b("", 9), this.tagNames[BookmarkStart.b("", 9)]);
        string str;
        if (A_1)
        {
            str = "false";
        }
        else
        {
            str = BookmarkStart.b("", 9);
        }
        this.writer.WriteAttributeString("v:fill", str);
        foreach (PathPoint2 ressource in A_0)
        {
            this.writer.WriteStartElement("v:imagedata", this.tagNames["o:relid"]);
            this.writer.WriteAttributeString("id", ressource.GetX().ToString());
            this.writer.WriteAttributeString(BookmarkStart.b("", 9), ressource.GetY().ToString());
            this.writer.WriteEndElement();
        }
        this.writer.WriteEndElement();
    }

    /// <summary>
    /// Post-increment counter: a first call returns "0" and leaves the counter at 1, so each call
    /// hands out a distinct id for this writer.
    /// </summary>
    private string NextId()
    {
        string str = this.bucketCount.ToString();
        this.bucketCount++;
        return str;
    }

    private void WriteImage(WelriTec.Fields.TextBox A_0)
    {
        // Picks the image registry from the container: a Section adds the record under the new
        // relationship id, a HeaderFooter goes through its own lookup, and any other owner
        // registers nothing although the attribute below is still written.
        DocumentObject ownerSect = this.FindContainer(A_0);
        Background backGround = A_0.Format.FillEfects;
        string str2 = this.NextRelationshipId();
        WelriTec.Fields.DocPicture docPicture = new WelriTec.Fields.DocPicture(A_0.Document);
        // With no image bytes the picture stays empty but is still marked and registered.
        if (backGround.ImageBytes != null)
        {
            docPicture.LoadImage(backGround.ImageBytes);
        }
        this.MarkPictureKind(docPicture);
        if (ownerSect is Section)
        {
            this.GetImageRecords().Add(str2, docPicture.ImageRecord);
        }
        else if (ownerSect is HeaderFooter)
        {
            this.FindPictureKeyInHeaderFooter(ownerSect as HeaderFooter, docPicture);
        }

        this.writer.WriteAttributeString(BookmarkStart.b("", 2), this.tagNames[BookmarkStart.b("", 2)], str2);

        if (backGround.Type == WelriTec.Documents.BackgroundType.Picture)
        {
            this.writer.WriteAttributeString(BookmarkStart.b("", 2), BookmarkStart.b("", 2));
        }
        else
        {
            this.writer.WriteAttributeString(BookmarkStart.b("", 2), BookmarkStart.b("", 2));
        }
    }

    /// <summary>
    /// Exits without writing any element for no background, or for a solid color at full opacity; a
    /// pattern fill takes priority over every other type.
    /// </summary>
    private void WriteFill(WelriTec.Fields.TextBox A_0)
    {
        Background fillEfects = A_0.Format.FillEfects;
        if (fillEfects.PatternFill != null)
        {
            bool flag = false;
            // A text box with no owner paragraph is treated as body content.
            if (A_0.OwnerParagraph != null)
            {
                flag = A_0.OwnerParagraph.Owner is HeaderFooter;
            }
            this.WritePatternFill(A_0, flag);
            return;
        }
        if (fillEfects.Type == WelriTec.Documents.BackgroundType.NoBackground)
        {
            return;
        }
        if (fillEfects.Type == WelriTec.Documents.BackgroundType.Color && fillEfects.Opacity == 1f)
        {
            return;
        }
        this.writer.WriteStartElement("v:fill", this.tagNames[BookmarkStart.b("", 18)]);
        // Opacity is written only when it differs from 1, for example a value of 0.5 is emitted as
        // its string form.
        if (fillEfects.Opacity != 1f)
        {
            this.writer.WriteAttributeString(BookmarkStart.b("", 18), fillEfects.Opacity.ToString());
        }
        if (A_0.Format.FillEfects.Recolor)
        {
            this.writer.WriteAttributeString(BookmarkStart.b("", 18), BookmarkStart.b("", 18));
        }
        if (A_0.Format.FillEfects.Rotate)
        {
            this.writer.WriteAttributeString("v:fill", "#FFF");
        }
        // A picture or texture type without image bytes falls through and writes only the
        // attributes above.
        if ((fillEfects.Type == WelriTec.Documents.BackgroundType.Picture || fillEfects.Type == WelriTec.Documents.BackgroundType.Texture) && fillEfects.ImageBytes != null)
        {
            this.WriteImage(A_0);
        }
        else if (fillEfects.Type == WelriTec.Documents.BackgroundType.Gradient)
        {
            this.WriteGradient(A_0.Format.FillEfects.Gradient);
        }
        this.writer.WriteEndElement();
    }

    private void WriteGradient(WelriTec.BackgroundGradient A_0)
    {
        this.WriteGradientSecondColor(A_0);
        this.WriteGradientShading(A_0);
    }

    private void WritePatternFill(WelriTec.Fields.TextBox A_0, bool A_1)
    {
        Background fillEfects = A_0.Format.FillEfects;
        string key = string.Empty;
        // Without pattern image bytes the stored pattern XML is written unchanged, skipping
        // picture registration and the rewrite.
        if (fillEfects.PatternImageBytes == null)
        {
            this.WriteStreamContent(fillEfects.PatternFill);
            return;
        }
        WelriTec.Fields.DocPicture docPicture = new WelriTec.Fields.DocPicture(this.document);
        docPicture.LoadImage(fillEfects.PatternImageBytes);
        if (A_1)
        {
            HeaderFooter headerFooter = A_0.OwnerParagraph.Owner as HeaderFooter;
            this.FindPictureKeyInHeaderFooter(headerFooter, docPicture);
        }
        else
        {
            key = this.FindOrAddPictureKey(this.GetImageRecords(), docPicture.ImageRecord);
        }
        // Set in both the header/footer and body branches, before the rewritten pattern is
        // written.
        this.hasBodyParts = true;
        Stream stream = this.RewriteXml(fillEfects.PatternFill, key);
        this.WriteStreamContent(stream);
    }

    private System.IO.Stream RewriteXml(System.IO.Stream A_0, string A_1)
    {
        // Rewinds so a stream that was already read is copied from its start.
        A_0.Position = 0L;
        XmlReader reader = XmlReaderFactory.Create(A_0);
        MemoryStream stream = new MemoryStream((int) A_0.Length);
        XmlWriter localWriter = XmlReaderFactory.Create(stream, Encoding.UTF8);
        // A do/while is used because the reader starts before its first node, with a NodeType that
        // matches no case, so the first pass writes nothing and Read then advances. Node types not
        // listed, such as comments, are dropped from the copy.
        do
        {
            switch (reader.NodeType)
            {
                case XmlNodeType.Element:
                    localWriter.WriteStartElement(reader.Prefix, reader.LocalName, reader.NamespaceURI);
                    this.CopyAttributes(reader, localWriter, A_1);
                    // CopyAttributes leaves the reader on an attribute; moving back is needed
                    // because IsEmptyElement is checked on the element itself.
                    reader.MoveToElement();
                    if (reader.IsEmptyElement)
                    {
                        localWriter.WriteEndElement();
                    }
                    break;

                case XmlNodeType.EndElement:
                    localWriter.WriteEndElement();
                    break;

                case XmlNodeType.Text:
                    localWriter.WriteString(reader.Value);
                    break;

                case XmlNodeType.SignificantWhitespace:
                    localWriter.WriteWhitespace(reader.Value);
                    break;
            }
        }
        while (reader.Read());
        localWriter.Flush();
        stream.Flush();
        return stream;
    }

    private void CopyAttributes(XmlReader A_0, XmlWriter A_1, string A_2)
    {
        for (int i = 0; i < A_0.AttributeCount; i++)
        {
            A_0.MoveToAttribute(i);
            string str = A_0.LocalName;

            // Only non-empty values of the matched attribute names are replaced with the key;
            // empty values and every other attribute are copied as they are.
            if (str != null && (str == BookmarkStart.b("", 2) || str == BookmarkStart.b("", 2))
                && A_0.Value != null && A_0.Value.Length > 0)
            {
                A_1.WriteAttributeString(A_0.Prefix, A_0.LocalName, A_0.NamespaceURI, A_2);
                continue;
            }
            A_1.WriteAttributeString(A_0.Prefix, A_0.LocalName, A_0.NamespaceURI, A_0.Value);
        }
    }
}
