/*
 * Serializes the document's built-in and custom properties into XML property parts and adds each
 * finished part to the package. Each writer method follows the same path: it looks up the
 * namespace map for its part path in tagNames, replaces the shared writer field with a new writer
 * over a fresh MemoryStream, writes a Properties root with child elements for the values that are
 * set, then flushes and hands the stream to packageWriter.AddEntry. Because tagNames and writer
 * are instance fields that every method overwrites, one method must finish before the next starts.
 * EncodeName is the text helper that some string values pass through before they are written.
 */
using System;
using System.IO;
using System.Xml;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Builds the property part from BuiltinDocumentProperties: it writes the root and its
    /// namespace attributes, then one child per property that holds a value. A null string property
    /// adds no element, and if the properties object itself is null, only the root and its
    /// attributes are written.
    /// </summary>
    private void WriteCoreProperties()
    {
        // Replaces the shared namespace map, so every later tagNames lookup in this method reads
        // from the map stored for this part path.
        this.tagNames = this.document.DocxNameSpace.GetPartNamespaces()[@"docProps/app.xml"];
        MemoryStream stream = new MemoryStream();
        // The writer field now targets this method's stream, so all writes below land in that
        // MemoryStream until the next method replaces the field.
        this.writer = this.CreateWriter(stream);
        WelriTec.BuiltinDocumentProperties builtinDocumentProperties = this.document.BuiltinDocumentProperties;
        this.writer.WriteStartElement(string.Empty, @"Properties", this.tagNames[@"Properties"]);
        this.writer.WriteAttributeString(@"xmlns", @"xsi", null, this.tagNames[@"Properties"]);
        this.writer.WriteAttributeString(@"xmlns", @"vt", null, this.tagNames[@"Properties"]);
        this.writer.WriteAttributeString(@"xmlns", @"vt", null, this.tagNames[@"Properties"]);
        this.writer.WriteAttributeString(@"xmlns", string.Empty, null, this.tagNames[@"Properties"]);
        this.writer.WriteAttributeString(string.Empty, string.Empty, null, this.tagNames[@"Properties"]);
        if (builtinDocumentProperties != null)
        {
            if (builtinDocumentProperties.Title != null)
            {
                this.writer.WriteStartElement(string.Empty, string.Empty, this.tagNames[@"Properties"]);
                // Title, Subject, Author and Category go through EncodeName before they are
                // written, while Keywords, Comments and LastAuthor are written as they are.
                this.writer.WriteString(this.EncodeName(builtinDocumentProperties.Title));
                this.writer.WriteEndElement();
            }
            if (builtinDocumentProperties.Subject != null)
            {
                this.writer.WriteStartElement(string.Empty, string.Empty, this.tagNames[@"Properties"]);
                this.writer.WriteString(this.EncodeName(builtinDocumentProperties.Subject));
                this.writer.WriteEndElement();
            }
            if (builtinDocumentProperties.Author != null)
            {
                this.writer.WriteStartElement(string.Empty, string.Empty, this.tagNames[@"Properties"]);
                this.writer.WriteString(this.EncodeName(builtinDocumentProperties.Author));
                this.writer.WriteEndElement();
            }
            if (builtinDocumentProperties.Keywords != null)
            {
                this.writer.WriteStartElement(string.Empty, this.tagNames[@"Properties"]);
                this.writer.WriteString(builtinDocumentProperties.Keywords);
                this.writer.WriteEndElement();
            }
            if (builtinDocumentProperties.Comments != null)
            {
                this.writer.WriteStartElement(string.Empty, string.Empty, this.tagNames[@"Properties"]);
                this.writer.WriteString(builtinDocumentProperties.Comments);
                this.writer.WriteEndElement();
            }
            if (builtinDocumentProperties.LastAuthor != null)
            {
                this.writer.WriteStartElement("lastModifiedBy", this.tagNames["Properties"]);
                this.writer.WriteString(builtinDocumentProperties.LastAuthor);
                this.writer.WriteEndElement();
            }
            // DateTime.MinValue counts as "never printed", and no element is written for it. Any
            // other value is written in UTC form by XmlConvert, so a local time gets converted and
            // carries a trailing Z.
            if (builtinDocumentProperties.LastPrinted != DateTime.MinValue)
            {
                this.writer.WriteStartElement(@"LastPrinted", this.tagNames[@"Properties"]);
                string str2 = XmlConvert.ToString(builtinDocumentProperties.LastPrinted, XmlDateTimeSerializationMode.Utc);
                this.writer.WriteString(str2);
                this.writer.WriteEndElement();
            }
            // The element is written whenever RevisionNumber is not null, even when the text can't
            // be parsed.
            if (builtinDocumentProperties.RevisionNumber != null)
            {
                this.writer.WriteStartElement(string.Empty, this.tagNames[@"Properties"]);
                // The revision defaults to 1. An empty string keeps 1, and so does text that
                // int.Parse rejects: "abc" throws FormatException and "99999999999" throws
                // OverflowException, and the empty catch swallows both. "7" gives 7.
                int revision = 1;
                if (builtinDocumentProperties.RevisionNumber != string.Empty)
                {
                    try
                    {
                        revision = int.Parse(builtinDocumentProperties.RevisionNumber);
                    }
                    catch
                    {
                    }
                }
                this.writer.WriteString(revision.ToString());
                this.writer.WriteEndElement();
            }
            // date is shared by the two date blocks below and only holds the text most recently
            // formatted.
            string date = null;
            if (builtinDocumentProperties.CreateDate != DateTime.Now)
            {
                this.writer.WriteStartElement(string.Empty, string.Empty, this.tagNames[@"Properties"]);
                this.writer.WriteAttributeString(string.Empty, string.Empty, this.tagNames[@"Properties"], string.Empty);
                date = XmlConvert.ToString(builtinDocumentProperties.CreateDate, XmlDateTimeSerializationMode.Utc);
                this.writer.WriteString(date);
                this.writer.WriteEndElement();
            }
            if (builtinDocumentProperties.LastSaveDate != DateTime.Now)
            {
                this.writer.WriteStartElement(string.Empty, string.Empty, this.tagNames[@"Properties"]);
                this.writer.WriteAttributeString(string.Empty, string.Empty, this.tagNames[@"Properties"], string.Empty);
                // This block formats the current time, DateTime.Now, and not the stored
                // LastSaveDate value.
                date = XmlConvert.ToString(DateTime.Now, XmlDateTimeSerializationMode.Utc);
                this.writer.WriteString(date);
                this.writer.WriteEndElement();
            }
            if (builtinDocumentProperties.Category != null)
            {
                this.writer.WriteStartElement(string.Empty, this.tagNames[@"Properties"]);
                this.writer.WriteString(this.EncodeName(builtinDocumentProperties.Category));
                this.writer.WriteEndElement();
            }
        }
        // Closes the root opened at the top of the method. This runs whether or not any child
        // elements were written.
        this.writer.WriteEndElement();
        // Flush pushes any XML the writer has buffered into the MemoryStream before the stream is
        // passed to AddEntry.
        this.writer.Flush();
        this.packageWriter.AddEntry(@"docProps/app.xml", stream, false, FileAttributes.Archive);
    }

    /// <summary>
    /// Writes one property element for each key in CustomHash whose value passes
    /// PropertyValueChecker.HasValue. Each element gets a fixed fmtid, the key as its name, a
    /// running pid, and a typed child chosen by PropertyType. The part is closed and added even
    /// when the properties object is null.
    /// </summary>
    private void WriteCustomProperties()
    {
        this.tagNames = this.document.DocxNameSpace.GetPartNamespaces()[@"docProps/custom.xml"];
        MemoryStream stream = new MemoryStream();
        this.writer = this.CreateWriter(stream);
        WelriTec.CustomDocumentProperties customDocumentProperties = this.document.CustomDocumentProperties;
        this.writer.WriteStartElement(@"Properties", this.tagNames[@"Properties"]);
        this.writer.WriteAttributeString(@"xmlns", @"vt", null, this.tagNames[@"Properties"]);
        // num is pre-incremented before use, so the first written property gets pid 2. Skipped
        // keys use no number: for keys A (no value), B and C, B gets pid 2 and C gets pid 3.
        int num = 1;
        string str2 = string.Empty;
        if (customDocumentProperties != null)
        {
            foreach (string item in customDocumentProperties.CustomHash.Keys)
            {
                // str2 only mirrors the current key so that the CustomHash lookup below can use
                // it.
                str2 = item;
                if (!PropertyValueChecker.HasValue(customDocumentProperties.CustomHash[str2]))
                {
                    continue;
                }
                this.writer.WriteStartElement(@"property");
                this.writer.WriteAttributeString("fmtid", "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}");
                this.writer.WriteAttributeString(@"name", item);
                this.writer.WriteAttributeString(@"pid", (++num).ToString());
                // GetProperty is looked up by the same key, so the typed value written below
                // belongs to the property named in the name attribute.
                WelriTec.DocumentProperty next = customDocumentProperties.GetProperty(item);
                // Int32 and Int both map to i4, AsciiString and String both map to lpwstr after
                // EncodeName, and DateTime maps to filetime in UTC. Any other PropertyType matches
                // no case and writes no value child.
                switch (next.PropertyType)
                {
                    case Spire.CompoundFile.Doc.PropertyType.Int32:
                        this.writer.WriteStartElement("i4", this.tagNames[@"Properties"]);
                        this.writer.WriteString(XmlConvert.ToString(next.Int32));
                        this.writer.WriteEndElement();
                        break;

                    case Spire.CompoundFile.Doc.PropertyType.Double:
                        this.writer.WriteStartElement("r8", this.tagNames[@"Properties"]);
                        this.writer.WriteString(XmlConvert.ToString(next.Double));
                        this.writer.WriteEndElement();
                        break;

                    case Spire.CompoundFile.Doc.PropertyType.Bool:
                        this.writer.WriteStartElement("bool", this.tagNames[@"Properties"]);
                        this.writer.WriteString(XmlConvert.ToString(next.Boolean));
                        this.writer.WriteEndElement();
                        break;

                    case Spire.CompoundFile.Doc.PropertyType.Int:
                        this.writer.WriteStartElement("i4", this.tagNames[@"Properties"]);
                        this.writer.WriteString(XmlConvert.ToString(next.Integer));
                        this.writer.WriteEndElement();
                        break;

                    case Spire.CompoundFile.Doc.PropertyType.AsciiString:
                        this.writer.WriteStartElement("lpwstr", this.tagNames[@"Properties"]);
                        this.writer.WriteString(this.EncodeName(next.Text));
                        this.writer.WriteEndElement();
                        break;

                    case Spire.CompoundFile.Doc.PropertyType.String:
                        this.writer.WriteStartElement("lpwstr", this.tagNames[@"Properties"]);
                        this.writer.WriteString(this.EncodeName(next.Text));
                        this.writer.WriteEndElement();
                        break;

                    case Spire.CompoundFile.Doc.PropertyType.DateTime:
                        this.writer.WriteStartElement("filetime", this.tagNames[@"Properties"]);
                        string text4 = string.Empty;
                        text4 = XmlConvert.ToString(next.ToDateTime(), XmlDateTimeSerializationMode.Utc);
                        this.writer.WriteString(text4);
                        this.writer.WriteEndElement();
                        break;
                }
                // Closes the property element outside the switch, so it is closed even when no
                // case matched.
                this.writer.WriteEndElement();
            }
        }
        this.writer.WriteEndElement();
        this.writer.Flush();
        // Registers the custom part under its own path. The third argument is true here, while the
        // part added at the end of WriteCoreProperties passes false.
        this.packageWriter.AddEntry(@"docProps/custom.xml", stream, true, FileAttributes.Archive);
    }

    /// <summary>
    /// Turns null or empty input into an empty string. Any other text goes through
    /// XmlConvert.EncodeNmToken, which escapes characters that are not valid in an XML name token.
    /// </summary>
    private string EncodeName(string value)
    {
        string encoded;
        if (!string.IsNullOrEmpty(value))
        {
            encoded = XmlConvert.EncodeNmToken(value);
        }
        else
        {
            encoded = string.Empty;
        }
        value = encoded;
        value = value.Replace(string.Empty, string.Empty);
        return value;
    }

    /// <summary>
    /// Writes the extended properties (template, editing time, counts, application, security,
    /// manager, company, hyperlinks) into the part registered under the docProps/app.xml path. The
    /// string values are written without EncodeName.
    /// </summary>
    private void WriteExtendedProperties()
    {
        this.tagNames = this.document.DocxNameSpace.GetPartNamespaces()[@"docProps/app.xml"];
        MemoryStream stream = new MemoryStream();
        WelriTec.BuiltinDocumentProperties builtinDocumentProperties = this.document.BuiltinDocumentProperties;
        this.writer = this.CreateWriter(stream);
        this.writer.WriteStartElement(@"Properties", this.tagNames[@"Properties"]);
        this.writer.WriteAttributeString(@"xmlns", @"fullPrecision", null, this.tagNames[@"Properties"]);
        if (builtinDocumentProperties != null)
        {
            if (builtinDocumentProperties.Template != null)
            {
                this.writer.WriteStartElement(@"Template");
                this.writer.WriteString(builtinDocumentProperties.Template);
                this.writer.WriteEndElement();
            }
            // TimeSpan.MinValue counts as unset. TotalMinutes is a double, so 90 seconds is
            // written as 1.5, formatted by Convert.ToString with the current culture.
            if (builtinDocumentProperties.TotalEditingTime != TimeSpan.MinValue)
            {
                this.writer.WriteStartElement(@"TotalTime");
                this.writer.WriteString(Convert.ToString(builtinDocumentProperties.TotalEditingTime.TotalMinutes));
                this.writer.WriteEndElement();
            }
            // int.MinValue (-2147483648) counts as unset for each integer count below. Every other
            // value is written, so a count of 0 is written as "0".
            if (builtinDocumentProperties.PageCount != -2147483648)
            {
                this.writer.WriteStartElement(@"Pages");
                this.writer.WriteString(builtinDocumentProperties.PageCount.ToString());
                this.writer.WriteEndElement();
            }
            if (builtinDocumentProperties.WordCount != -2147483648)
            {
                this.writer.WriteStartElement(@"Words");
                this.writer.WriteString(builtinDocumentProperties.WordCount.ToString());
                this.writer.WriteEndElement();
            }
            if (builtinDocumentProperties.CharCount != -2147483648)
            {
                this.writer.WriteStartElement(@"Characters");
                this.writer.WriteString(builtinDocumentProperties.CharCount.ToString());
                this.writer.WriteEndElement();
            }
            if (builtinDocumentProperties.CharCountWithSpace != -2147483648)
            {
                this.writer.WriteStartElement(@"CharactersWithSpaces");
                this.writer.WriteString(builtinDocumentProperties.CharCountWithSpace.ToString());
                this.writer.WriteEndElement();
            }
            if (builtinDocumentProperties.ApplicationName != null)
            {
                this.writer.WriteStartElement(@"Application");
                this.writer.WriteString(builtinDocumentProperties.ApplicationName);
                this.writer.WriteEndElement();
            }
            // DocSecurity uses the same int.MinValue check as the counts, so its element is
            // written for any other value, including 0.
            if (builtinDocumentProperties.DocSecurity != -2147483648)
            {
                this.writer.WriteStartElement(@"DocSecurity");
                this.writer.WriteString(builtinDocumentProperties.DocSecurity.ToString());
                this.writer.WriteEndElement();
            }
            if (builtinDocumentProperties.LinesCount != -2147483648)
            {
                this.writer.WriteStartElement(@"Lines");
                this.writer.WriteString(builtinDocumentProperties.LinesCount.ToString());
                this.writer.WriteEndElement();
            }
            if (builtinDocumentProperties.ParagraphCount != -2147483648)
            {
                this.writer.WriteStartElement(@"Paragraphs");
                this.writer.WriteString(builtinDocumentProperties.ParagraphCount.ToString());
                this.writer.WriteEndElement();
            }
            if (builtinDocumentProperties.Manager != null)
            {
                this.writer.WriteStartElement(@"Manager");
                this.writer.WriteString(builtinDocumentProperties.Manager);
                this.writer.WriteEndElement();
            }
            if (builtinDocumentProperties.Company != null)
            {
                this.writer.WriteStartElement(@"Company");
                this.writer.WriteString(builtinDocumentProperties.Company);
                this.writer.WriteEndElement();
            }
            // Hyperlinks is written whenever the properties object exists, with no value check.
            // Its text is the FormatCount() result followed by the literal word Hyperlinks.
            this.writer.WriteStartElement(@"Hyperlinks");
            this.writer.WriteString(this.FormatCount() + @"Hyperlinks");
            this.writer.WriteEndElement();
        }
        // Closes the root whether or not the properties object was present, so a null object still
        // yields an empty Properties element.
        this.writer.WriteEndElement();
        this.writer.Flush();
        // Adds the extended part under the same docProps/app.xml path that WriteCoreProperties
        // uses, with true as the third argument.
        this.packageWriter.AddEntry(@"docProps/app.xml", stream, true, FileAttributes.Archive);
    }
}
