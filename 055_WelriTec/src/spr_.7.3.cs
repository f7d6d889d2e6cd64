/*
 * Exports pieces of a document to the shared XML writer: a text box's internal margins become one
 * attribute, and embedded package content is re-serialized into a wrapper element. WriteContent
 * either copies the content stream directly or, when the context has entries in ᜀ() or ᜇ(), uses
 * BuildPackageStream. That path copies the stream through CopyWithNamespaces, which collects ids
 * in element order, then pairs each id by index with the values from ReadAttributeValues. Each
 * pair is filed into dictionaries chosen by the object's enclosing container, and flags are set
 * for later output. ShouldSkipParagraph uses the field stack to suppress items that sit inside
 * embed fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class sprọ
{
    /// <summary>
    /// Several dash kinds share one code, and any kind not listed here, solid included, yields
    /// null.
    /// </summary>
    private string DashToString(LineDashing dashing)
    {
        switch (dashing)
        {
            case LineDashing.Dot:
                return "2";
            case LineDashing.DashGEL:
            case LineDashing.DashDotGEL:
                return "1";
            case LineDashing.LongDashGEL:
            case LineDashing.LongDashDotGEL:
            case LineDashing.LongDashDotDotGEL:
                return "0";
        }
        return null;
    }

    /// <summary>
    /// Both thick-thin orders give the same code and double and triple give the empty string; every
    /// other style yields null.
    /// </summary>
    private string LineStyleToString(TextBoxLineStyle lineStyle)
    {
        switch (lineStyle)
        {
            case TextBoxLineStyle.ThickThin:
                return "11";

            case TextBoxLineStyle.ThinThick:
                return "11";

            case TextBoxLineStyle.Double:
                return "";

            case TextBoxLineStyle.Triple:
                return "";
        }
        return null;
    }

    /// <summary>
    /// Each margin is rounded to three decimals, so 7.12345 becomes 7.123; the zero check only
    /// skips a rounding that would leave zero unchanged.
    /// </summary>
    private void WriteTextBoxMargins(TextBox textBox)
    {
        float left = textBox.Format.InternalMargin.Left;
        if (left != 0f)
        {
            left = (float) Math.Round((double) left, 3);
        }
        float right = textBox.Format.InternalMargin.Right;
        if (right != 0f)
        {
            right = (float) Math.Round((double) right, 3);
        }
        float top = textBox.Format.InternalMargin.Top;
        if (top != 0f)
        {
            top = (float) Math.Round((double) top, 3);
        }
        float bottom = textBox.Format.InternalMargin.Bottom;
        if (bottom != 0f)
        {
            bottom = (float) Math.Round((double) bottom, 3);
        }
        // Values are joined in left, top, right, bottom order, each followed by the separator, so
        // the string ends with one; WriteAttributeString needs the writer to still be inside an
        // open start tag.
        string str = string.Empty;
        str = str + XmlConvert.ToString(left) + "\x1d";
        str = str + XmlConvert.ToString(top) + "\x1d";
        str = str + XmlConvert.ToString(right) + "\x1d";
        str = str + XmlConvert.ToString(bottom) + "\x1d";
        this.xmlWriter.WriteAttributeString("\x1d", str);
    }

    /// <summary>
    /// Returns true when an item must be left out. A picture is dropped under an embed field and
    /// kept under a shape field; under any other field it falls through to the final check.
    /// </summary>
    private bool ShouldSkipParagraph(ParagraphBase item)
    {
        if (item is DocPicture && this.fieldStack != null && this.fieldStack.Count > 0)
        {
            Field current = this.fieldStack.Peek();
            if (current != null && current.Type == FieldType.FieldEmbed)
            {
                return true;
            }
            if (current != null && current.Type == FieldType.FieldShape)
            {
                return false;
            }
        }
        // Field items are skipped only while an embed field is on top; its end mark is itself
        // skipped but pops the stack, which ends the skipped region.
        if (item is Field || item is FieldMark)
        {
            if (this.fieldStack == null || this.fieldStack.Count <= 0)
            {
                return false;
            }
            Field field = this.fieldStack.Peek();
            if (field == null || field.Type != FieldType.FieldEmbed)
            {
                return false;
            }
            if (item is FieldMark && (item as FieldMark).Type == FieldMarkType.FieldEnd)
            {
                this.fieldStack.Pop();
            }
            return true;
        }
        // Any other item is skipped whenever the stack is non-empty; a null stack means nothing is
        // skipped.
        if (this.fieldStack == null)
        {
            return false;
        }
        return this.fieldStack.Count != 0;
    }

    /// <summary>
    /// Writes nothing when the document has no DocxPackage; otherwise the content is wrapped in one
    /// element opened here and closed after the copy.
    /// </summary>
    private void WriteContent(ExportContext context)
    {
        if (this.document.DocxPackage == null)
        {
            return;
        }
        this.xmlWriter.WriteStartElement("\a", "I love you");
        this.StripControlChars(context.ᜈ());
        Stream content;
        // The id list in the else branch is collected and discarded, because with both collections
        // empty there is nothing to pair the ids with.
        if (context.ᜀ().Count != 0 || context.ᜇ().Count != 0)
        {
            content = this.BuildPackageStream(context);
        }
        else
        {
            List<string> output = new List<string>();
            content = this.CopyWithNamespaces(context.ᜁ(), ref output);
        }
        XmlReader reader = this.CreateXmlReader(content);
        // Passing false to WriteNode leaves out attributes that exist only as schema defaults.
        this.xmlWriter.WriteNode(reader, false);
        this.xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Both ReadAttributeValues and CopyWithNamespaces read ᜁ(). Their lists are matched by
    /// position, so the copy must produce at least as many ids as there are attribute values.
    /// </summary>
    private Stream BuildPackageStream(ExportContext context)
    {
        List<string> stringList = new List<string>();
        List<string> arrayList = this.ReadAttributeValues(context.ᜁ());
        Stream stream = this.CopyWithNamespaces(context.ᜁ(), ref stringList);
        int index = 0;
        int count = arrayList.Count;
        while (index < count)
        {
            string str = arrayList[index];
            string str2 = stringList[index];
            // A value found in ᜇ() is registered by owner; any other value must be a key of ᜀ(),
            // and that entry's key chooses which registration or flag applies.
            if (context.ᜇ().ContainsKey(str))
            {
                this.RegisterHeaderFooter(context, str, str2);
            }
            else
            {
                DictionaryEntry entry = context.ᜀ()[str];
                string key = entry.Key.ToString();
                // The cast requires the export context itself to be a ParagraphBase.
                this.CollectFieldEntry((ParagraphBase) context, str2, entry);
                if (key == "" || key == "")
                {
                    this.RegisterNamePair(key, entry.Value.ToString());
                }
                else if (key == "" || key == "")
                {
                    this.emitCustomXml = true;
                    this.ReadXmlElement(context.ᜁ());
                }
                else
                {
                    this.emitDocumentProperties = true;
                }
            }
            index++;
        }
        return stream;
    }

    /// <summary>
    /// Returns early for unknown keys. Header/footer owners, direct or one level up, get
    /// per-header-footer registration; footnotes split by FootnoteType, comments go to dot(), and
    /// anything else goes to dop().
    /// </summary>
    private void RegisterHeaderFooter(ExportContext context, string key, string name)
    {
        ImageRecord2 record = null;
        if (!context.ᜇ().ContainsKey(key))
        {
            return;
        }
        record = context.ᜇ()[key];
        DocumentObject owner = this.GetOwnerContainer(context);
        if (owner is HeaderFooter)
        {
            HeaderFooter footer = owner as HeaderFooter;
            this.RegisterHeaderFooter(name, footer, record);
        }
        else if (owner.Owner != null && owner.Owner is HeaderFooter)
        {
            HeaderFooter footer2 = owner.Owner as HeaderFooter;
            this.RegisterHeaderFooter(name, footer2, record);
        }
        else if (owner is Footnote)
        {
            if ((owner as Footnote).FootnoteType == FootnoteType.Footnote)
            {
                this.dor().Add(name, record);
            }
            else
            {
                this.dos().Add(name, record);
            }
        }
        else if (owner is Comment)
        {
            this.dot().Add(name, record);
        }
        else
        {
            this.dop().Add(name, record);
        }
        // One of the two emission flags is set whatever branch filed the record, chosen only by
        // record.ᜅ().
        if (record.ᜅ())
        {
            this.emitCustomProperties = true;
            return;
        }
        this.emitVbaProject = true;
    }

    /// <summary>
    /// The owner must be an OLE object, a paragraph or inline content-control content; any other
    /// type leaves paragraph null.
    /// </summary>
    private DocumentObject GetOwnerContainer(ExportContext context)
    {
        DocumentObject owner = context.Owner;
        Paragraph paragraph = null;
        if (context.Owner is DocOleObject)
        {
            owner = (context.Owner as DocOleObject).OwnerParagraph;
        }
        if (owner.DocumentObjectType == DocumentObjectType.SDTInlineContent)
        {
            paragraph = owner.Owner.Owner as Paragraph;
        }
        else if (owner.DocumentObjectType == DocumentObjectType.Paragraph)
        {
            paragraph = owner as Paragraph;
        }
        TableCell cell = paragraph.Owner as TableCell;
        DocumentObject obj3 = paragraph.Owner.Owner;
        DocumentObject body;
        // A paragraph in a table cell resolves to the body that owns the table, so nesting inside
        // tables is looked through.
        if (cell != null)
        {
            body = cell.OwnerRow.OwnerTable.OwnerTextBody;
        }
        else
        {
            body = paragraph.Owner;
        }
        obj3 = body.Owner;
        HeaderFooter footer;
        // A text box anchored in a paragraph is traced to that paragraph's body, so header text
        // boxes count as part of the header/footer.
        if (obj3 is TextBox && (obj3 as TextBox).OwnerParagraph != null)
        {
            footer = (obj3 as TextBox).OwnerParagraph.OwnerTextBody as HeaderFooter;
        }
        else
        {
            footer = body as HeaderFooter;
        }
        // With no header/footer found, the body's own owner is returned, such as a Footnote or
        // Comment that RegisterHeaderFooter then tests.
        if (footer == null)
        {
            return obj3;
        }
        return footer;
    }

    private void CollectFieldEntry(ParagraphBase item, string name, DictionaryEntry entry)
    {
        // The item's OwnerBase must be a Paragraph; the loop then climbs owners until it finds a
        // HeaderFooter or runs out.
        DocumentObject owner = (item.OwnerBase as Paragraph).Owner;
        while (owner != null && !(owner is HeaderFooter))
        {
            owner = owner.Owner;
        }
        if (owner is HeaderFooter)
        {
            HeaderFooter footer = owner as HeaderFooter;
            this.AddToHeaderFooterDictionary(name, footer, entry);
            return;
        }
        this.doj().Add(name, entry);
    }

    private void AddToHeaderFooterDictionary(string name, HeaderFooter headerFooter, DictionaryEntry entry)
    {
        // A header/footer with no key drops the entry silently.
        string str = this.FindHeaderFooterKey(headerFooter);
        if (str == null)
        {
            return;
        }
        // Inner dictionaries are created on first use per key; a repeated name throws
        // ArgumentException from Dictionary.Add.
        Dictionary<string, DictionaryEntry> objects = null;
        if (this.ᝈ().ContainsKey(str))
        {
            objects = this.ᝈ()[str];
        }
        else
        {
            objects = new Dictionary<string, DictionaryEntry>();
            this.ᝈ().Add(str, objects);
        }
        objects.Add(name, entry);
    }

    private Stream CopyWithNamespaces(Stream stream, ref List<string> ids)
    {
        // The stream is rewound first so the copy always starts at the beginning, whatever earlier
        // reads left behind.
        stream.Position = 0L;
        XmlReader reader = sprᮀ.ᜀ(stream);
        MemoryStream newStream = new MemoryStream((int) stream.Length);
        XmlWriter writer = sprᮀ.ᜀ((Stream) newStream, Encoding.UTF8);
        // Only elements, text, significant whitespace and end tags are copied; comments,
        // processing instructions, CDATA and insignificant whitespace are dropped.
        do
        {
            switch (reader.NodeType)
            {
                case XmlNodeType.Element:
                    writer.WriteStartElement(reader.Prefix, reader.LocalName, reader.NamespaceURI);
                    this.WriteOleElement(reader, writer, ref ids);
                    // WriteOleElement may leave the reader on an attribute, so it returns to the
                    // element before IsEmptyElement is tested.
                    reader.MoveToElement();
                    // An empty element produces no EndElement node, so it is closed here.
                    if (reader.IsEmptyElement)
                    {
                        writer.WriteEndElement();
                    }
                    break;

                case XmlNodeType.Text:
                    writer.WriteString(reader.Value);
                    break;

                case XmlNodeType.SignificantWhitespace:
                    writer.WriteWhitespace(reader.Value);
                    break;

                case XmlNodeType.EndElement:
                    writer.WriteEndElement();
                    break;
            }
        }
        while (reader.Read());
        // The returned stream is left positioned at its end, not rewound.
        writer.Flush();
        newStream.Flush();
        return newStream;
    }
}
