/*
 * Writes document content as XML markup through the shared xmlWriter: the size text of a picture
 * watermark, field elements and include-picture fields. WriteFieldElement sorts each field by
 * type. Some fields go onto the field stack, some go to a dedicated writer, and the rest get a
 * start mark, a formatted run and an instruction element. WritePictureField takes the quoted link
 * from the field code and uses a picture already inside the field or one loaded by LoadImage. It
 * then calls MarkFieldBoundaries so the separator, picture and end mark that follow are skipped
 * when they are reached later.
 */
using System;
using System.Text;
using System.IO;
using System.Net;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocXMLWriter : IDisposable
{
    #region Methods

    /// <summary>
    /// Gets the width and height text of a picture watermark, applying its scaling.
    /// </summary>
    /// <param name="picture">The picture watermark.</param>
    /// <returns>The size text.</returns>
    private string GetWatermarkScale(PictureWatermark picture)
    {
        StringBuilder builder = new StringBuilder();
        builder.Append("");

        // Auto scaling fits the picture to the last section's client width, or to the client
        // height when the picture is taller than wide. For example, a client width of 450 and a
        // picture of 300 by 200 give a scale of 150. Clearing ScalingAuto afterwards keeps later
        // calls from computing the scale again.
        if (picture.ScalingAuto)
        {
            float clientWidth = document.LastSection.PageSetup.ClientWidth;
            float scale = clientWidth / picture.WordPicture.Width * 100f;
            if (picture.WordPicture.Width < picture.WordPicture.Height)
            {
                float clientHeight = document.LastSection.PageSetup.ClientHeight;
                scale = clientHeight / picture.WordPicture.Height * 100f;
            }
            picture.WordPicture.WidthScale = scale;
            picture.WordPicture.HeightScale = scale;
            picture.ScalingAuto = false;
        }

        float width;
        // A Scaling of 0 and a Scaling of 100 both keep the unscaled width. Any other value is a
        // percentage, so 50 on a width of 300 gives 150.
        if (picture.Scaling == 0f || picture.Scaling == 100f)
            width = picture.WordPicture.Width;
        else
            width = picture.WordPicture.Width * (picture.Scaling / 100f);
        builder.Append(width.ToString().Replace("", ""));
        builder.Append("");

        float h;
        // The height uses the same percentage rule as the width, so both sides scale together.
        if (picture.Scaling == 0f || picture.Scaling == 100f)
            h = picture.WordPicture.Height;
        else
            h = picture.WordPicture.Height * (picture.Scaling / 100f);
        builder.Append(h.ToString().Replace("", ""));
        builder.Append("");

        return builder.ToString();
    }

    /// <summary>
    /// Writes a field.
    /// </summary>
    /// <param name="field">Field to write.</param>
    private void WriteFieldElement(Field field)
    {
        // Fields of a type that is not writable produce no markup here. They are only pushed onto
        // the stack returned by GetFieldStack.
        if (!IsWritableFieldType(field.Type))
        {
            GetFieldStack().Push(field);
            return;
        }

        FieldType fieldType = field.Type;
        // Each of these types is finished by its own writer and returns early, so the generic
        // markup below never applies to it. A hyperlink also sets hasNamedParts. A FieldNext
        // writes its result only when it has not been converted to text.
        switch (fieldType)
        {
            case FieldType.FieldAdvance:
            case FieldType.FieldAddressBlock:
                WriteSimpleField(field);
                return;
            case FieldType.FieldHyperlink:
                hasNamedParts = true;
                WriteField(field);
                return;
            case FieldType.FieldFileName:
                WriteFieldCode(field);
                return;
            case FieldType.FieldNext:
                if (!field.ConvertedToText)
                    WriteFieldResult(field);
                return;
            case FieldType.FieldIncludePicture:
                WritePictureField(field);
                return;
        }

        // Generic path: a field start, a run carrying the field's character formatting, then one
        // of two elements chosen by whether the formatting is a deleted revision.
        WriteFieldStart(field);
        xmlWriter.WriteStartElement("", "");
        WriteRunFormat(field.CharacterFormat);
        if (field.CharacterFormat.IsDeleteRevision)
            xmlWriter.WriteStartElement("", "");
        else
            xmlWriter.WriteStartElement("", "");

        // Index entry, index, unknown, page, page reference and macro button fields leave out this
        // extra attribute.
        if ((field.Type != FieldType.FieldIndexEntry) && (field.Type != FieldType.FieldIndex) && (field.Type != FieldType.FieldUnknown) &&
            (field.Type != FieldType.FieldPage) && (field.Type != FieldType.FieldPageRef) && (field.Type != FieldType.FieldMacroButton))
        {
            xmlWriter.WriteAttributeString("", "", "", "");
        }

        // With no stored code, the instruction text is built from the type name, the text format
        // name, the value and the formatting string. Before it is written, the value may be
        // replaced by Quote or wrapped in Quote, but formula and expression fields are never
        // wrapped.
        if (string.IsNullOrEmpty(field.Code))
        {
            string typeText = GetFieldTypeName(field.Type);
            xmlWriter.WriteString(typeText);
            string formatText = GetTextFormatName(field.TextFormat);
            xmlWriter.WriteString(formatText);

            if (field.Value == "")
            {
                field.m_fieldValue = Quote;
            }
            else if ((field.Value != string.Empty) && field.Value.Contains("") && (field.Value.Length > 1) &&
                !field.Value.StartsWith("") && !field.Value.Contains(Quote) &&
                (field.Type != FieldType.FieldFormula) && (field.Type != FieldType.FieldExpression))
            {
                field.m_fieldValue = Quote + field.Value + Quote;
            }

            WriteTextUntilSeparator(field.Value);
            WriteTextUntilSeparator(field.m_formattingString);
        }
        else
        {
            // A stored code is written as it is, except that its control characters become spaces.
            xmlWriter.WriteString(StripControlChars(field.Code));
        }

        // Closes the instruction element and then the run, in reverse order of opening.
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Process some characters that are illegal in XML.
    /// </summary>
    /// <param name="field_Code">The field code.</param>
    /// <returns>The field code with the characters replaced by spaces.</returns>
    private string StripControlChars(string field_Code)
    {
        field_Code = field_Code.Replace('\u0001', ' ');
        field_Code = field_Code.Replace('\u000B', ' ');

        return field_Code;
    }

    /// <summary>
    /// Writes string in XML markup, up to the first separator character.
    /// </summary>
    /// <param name="value">The text to write.</param>
    private void WriteTextUntilSeparator(string value)
    {
        if (value == null)
            return;

        if (value == string.Empty)
            return;

        int index = value.IndexOf('\u0001');

        if (index == -1)
        {
            xmlWriter.WriteString(value);
        }
        else
        {
            xmlWriter.WriteString(value.Substring(0, index));
        }
    }

    #region PackPicture
    /// <summary>
    /// Gets the image.
    /// </summary>
    /// <param name="path">The path.</param>
    /// <returns>The image, or null if it could not be loaded.</returns>
    public System.Drawing.Image LoadImage(string path)
    {
        System.Drawing.Image Image = null;

        // A path that passes the relative-or-absolute URI check is requested over HTTP with a
        // 5-second timeout. Any exception on that path leaves the result null. Other paths load
        // only when the file exists, and a path that fits neither case returns null.
        if (System.Uri.IsWellFormedUriString(path, UriKind.RelativeOrAbsolute))
        {
            try
            {
                HttpWebRequest myreq = (HttpWebRequest)HttpWebRequest.Create(path);
                myreq.Timeout = 5000;
                myreq.AllowWriteStreamBuffering = true;
                WebResponse wr = myreq.GetResponse();
                System.IO.Stream receiveStream = wr.GetResponseStream();
                MemoryStream memory = new MemoryStream();
                receiveStream.CopyTo(memory);
                // CopyTo leaves the position at the end of the stream, so it must be rewound
                // before FromStream can read the image.
                memory.Position = 0;
                Image = System.Drawing.Image.FromStream(memory);
                wr.Close();
            }
            catch (Exception)
            {
            }
        }
        else if (System.IO.File.Exists(path))
        {
            Image = System.Drawing.Image.FromFile(path);
        }
        return Image;
    }

    /// <summary>
    /// Writes include picture field.
    /// </summary>
    /// <param name="field">Specified DOC field.</param>
    private void WritePictureField(Field field)
    {
        bool hasPicture = false;
        WelriTec.Fields.DocPicture image = null;

        // The link is the text between the first and second double quotes of the trimmed code. In
        // INCLUDEPICTURE "a.png" \d the link is a.png. A code with no quote gives an empty link,
        // and then nothing at all is written.
        string link = field.Code;
        link = link.Trim();
        string[] array = link.Split('"');
        string aimLink = array.Length > 1 ? array[1] : string.Empty;

        if (string.IsNullOrEmpty(aimLink))
            return;

        // The empty field, the element holding the quoted link and an empty run are written before
        // the picture is looked up. If loading fails, this markup stays in place and only an empty
        // paragraph follows it.
        WriteEmptyField();
        xmlWriter.WriteStartElement(null, null);
        xmlWriter.WriteStartElement(null, null);
        xmlWriter.WriteAttributeString(null, null, null, null);
        xmlWriter.WriteString('"' + aimLink + '"');
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        WriteEmptyRun();
        hasPicture = false;
        image = null;

        // The first DocPicture in the field's range is used and given the field's owner. A picture
        // is loaded from the link only when the range holds none.
        foreach (DocumentObject obj in field.Range)
        {
            if ((obj is DocPicture))
            {
                image = obj as DocPicture;
                image.SetOwner(field.Owner);
                hasPicture = true;
                break;
            }
        }

        if (!hasPicture)
        {
            System.Drawing.Image img = LoadImage(aimLink);
            if (img == null)
            {
                WriteEmptyParagraph();
                return;
            }

            image = new DocPicture(field.Document);
            image.LoadImage(img);
            image.SetOwner(field.Owner);
        }

        string type = GetPictureSource(image, false, null);
        // The type comes from GetPictureSource and the id from RegisterHeaderFieldValue, and both
        // are written on the innermost element.
        string id = RegisterHeaderFieldValue(aimLink, field);

        // The size is given in points. A picture of 120 by 80 gives "width:120pt;height:80pt".
        string style = "width:" + image.Width.ToString() + "pt;height:" + image.Height.ToString() + "pt";
        style = style.Replace("", "");

        // Four nested elements are opened here and closed below in reverse order.
        xmlWriter.WriteStartElement(null, null);
        xmlWriter.WriteStartElement(null, null);
        xmlWriter.WriteStartElement(null, null);
        xmlWriter.WriteAttributeString(null, style);

        xmlWriter.WriteStartElement(null, null);
        xmlWriter.WriteAttributeString(null, null, type);
        xmlWriter.WriteAttributeString(null, null, id);

        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();

        // The picture has now been written from the field itself, so the copies that follow it in
        // the paragraph are flagged to be skipped.
        MarkFieldBoundaries(field);
        WriteEmptyParagraph();
    }

    #endregion

    /// <summary>
    /// Marks the separator, picture and end mark that follow a field so they are not written again.
    /// </summary>
    /// <param name="field">Field object.</param>
    private void MarkFieldBoundaries(Field field)
    {
        // Items are flagged only when the field is followed in exactly this order by a separator
        // mark, a DocPicture and an end mark. Any other sequence leaves all of them unflagged.
        ParagraphBase separator = GetNextParagraphBase(field);
        ParagraphBase fieldEnd = null;

        if ((separator is FieldMark) && ((separator as FieldMark).Type == FieldMarkType.FieldSeparator))
        {
            ParagraphBase picture = GetNextParagraphBase(separator);
            if (picture is DocPicture)
            {
                fieldEnd = GetNextParagraphBase(picture);
                if ((fieldEnd is FieldMark) && ((fieldEnd as FieldMark).Type == FieldMarkType.FieldEnd))
                {
                    separator.SkipDocxItem = true;
                    picture.SkipDocxItem = true;
                    fieldEnd.SkipDocxItem = true;
                }
            }
        }
    }

    #endregion
}
