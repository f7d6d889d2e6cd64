/*
 * Writes a picture watermark's size text and writes fields as XML runs through the shared
 * xmlWriter, as part of the partial class sprố. WriteField3 sends each field one of three ways: to
 * a deferred stack, to a type-specific writer, or to the generic path, which writes the field's
 * code or builds code text from its type, format and value. WritePictureField writes an
 * include-picture field's code run and then the picture, taken from the field's range or loaded by
 * LoadImageFromSource. It then flags the items that follow the field with SkipDocxItem so that
 * they are not written a second time.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.IO;
using System.Net;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Collections;

internal partial class sprố : IDisposable
{
    #region Private functions

    #region Get watermark functions

    /// <summary>
    /// Get watermark size.
    /// </summary>
    /// <param name="A_0">Picture watermark.</param>
    private String FormatWatermarkScale(PictureWatermark A_0)
    {
        float width = 0;

        float globalScaleFactor = 0;

        float height = 0;

        StringBuilder sbPictProp = new StringBuilder();
        sbPictProp.Append(WelriTec.BookmarkStart.b("", 0));
        // Auto scaling fits the picture to the last section's client area. With client width 450
        // and picture width 300, the factor is 450 / 300 * 100 = 150. A portrait picture, whose
        // width is less than its height, is fitted by height instead. Both scales get the same
        // factor and ScalingAuto is cleared, so this step runs only once per watermark.
        if (A_0.ScalingAuto)
        {
            float globalWidth = document.LastSection.PageSetup.ClientWidth;
            globalScaleFactor = globalWidth / A_0.WordPicture.Width * 100;

            if (A_0.WordPicture.Width < A_0.WordPicture.Height)
            {
                float globalheight = document.LastSection.PageSetup.ClientHeight;
                globalScaleFactor = globalheight / A_0.WordPicture.Height * 100;
            }

            A_0.WordPicture.WidthScale = globalScaleFactor;
            A_0.WordPicture.HeightScale = globalScaleFactor;
            A_0.ScalingAuto = false;
        }

        // A Scaling of 0 or 100 keeps the raw picture size. Any other value is a percentage:
        // Scaling 50 on a width of 200 gives 100.
        if (A_0.Scaling == 0 || A_0.Scaling == 100)
            width = A_0.WordPicture.Width;
        else
            width = A_0.WordPicture.Width * (A_0.Scaling / 100.0f);
        sbPictProp.Append(width.ToString().Replace(WelriTec.BookmarkStart.b("", 0), WelriTec.BookmarkStart.b("", 0)));
        sbPictProp.Append(WelriTec.BookmarkStart.b("", 0));

        // Height uses the same Scaling rule as width, so the aspect ratio is kept.
        if (A_0.Scaling == 0 || A_0.Scaling == 100)
            height = A_0.WordPicture.Height;
        else
            height = A_0.WordPicture.Height * (A_0.Scaling / 100.0f);
        sbPictProp.Append(height.ToString().Replace(WelriTec.BookmarkStart.b("", 0), WelriTec.BookmarkStart.b("", 0)));
        sbPictProp.Append(WelriTec.BookmarkStart.b("", 0));
        return sbPictProp.ToString();
    }
    #endregion

    #region Write field functions

    /// <summary>
    /// Write field.
    /// </summary>
    private void WriteField3(Field A_0)
    {
        String fieldProp;
        String sFormatting;
        FieldType currenttype = FieldType.FieldUnknown;

        // Field types that should not be written now are pushed onto the dqb() stack instead of
        // being written.
        if (!ShouldWriteFieldType(A_0.Type))
        {
            dqb().Push(A_0);
            return;
        }

        currenttype = A_0.Type;
        // These types have their own writers and skip the generic code-run output below. A
        // hyperlink also sets hasCustomProperties before it is written.
        switch (currenttype)
        {
            case FieldType.FieldFileName:
                WriteFieldCode(A_0);
                return;
            // The field result is written only when the field has not been converted to text. A
            // converted field writes nothing here.
            case FieldType.FieldNext:
                if (!A_0.ConvertedToText)
                    WriteFieldResult(A_0);
                return;
            case FieldType.FieldIncludePicture:
                WritePictureField(A_0);
                return;
            case FieldType.FieldHyperlink:
                hasCustomProperties = true;
                WriteField(A_0);
                return;
            case FieldType.FieldAdvance:
            case FieldType.FieldAddressBlock:
                WriteField2(A_0);
                return;
        }

        // The generic path opens a run, writes its character properties, and then opens an inner
        // element, chosen by IsDeleteRevision, that holds the code text. The two WriteEndElement
        // calls at the end close these two elements in reverse order.
        WriteFieldStart(A_0);
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 5), WelriTec.BookmarkStart.b("", 5));
        WriteRunProperties(A_0.CharacterFormat);
        if (A_0.CharacterFormat.IsDeleteRevision)
            xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 5), WelriTec.BookmarkStart.b("", 5));
        else
            xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 5), WelriTec.BookmarkStart.b("", 5));

        // The attribute is left off for index entries, indexes, unknown fields, page and
        // page-reference fields, and macro buttons.
        if (A_0.Type != FieldType.FieldIndexEntry && A_0.Type != FieldType.FieldIndex
            && A_0.Type != FieldType.FieldUnknown && A_0.Type != FieldType.FieldPage
            && A_0.Type != FieldType.FieldPageRef && A_0.Type != FieldType.FieldMacroButton)
        {
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 5), WelriTec.BookmarkStart.b("", 5), WelriTec.BookmarkStart.b("", 5), WelriTec.BookmarkStart.b("", 5));
        }

        // With no stored code, the code text is built from the type name, the text format switch,
        // the value and the formatting string.
        if (string.IsNullOrEmpty(A_0.Code))
        {
            fieldProp = GetFieldTypeName(A_0.Type);
            xmlWriter.WriteString(fieldProp);

            sFormatting = GetTextFormatSwitch(A_0.TextFormat);
            xmlWriter.WriteString(sFormatting);

            if (A_0.Value == WelriTec.BookmarkStart.b("", 5))
            {
                A_0.m_fieldValue = fieldMarker;
            }
            else if (A_0.Value != string.Empty
                && A_0.Value.Contains(WelriTec.BookmarkStart.b("", 5))
                && A_0.Value.Length > 1
                && !A_0.Value.StartsWith(WelriTec.BookmarkStart.b("", 5))
                && !A_0.Value.Contains(fieldMarker)
                && A_0.Type != FieldType.FieldFormula
                && A_0.Type != FieldType.FieldExpression)
            {
                A_0.m_fieldValue = fieldMarker + A_0.Value + fieldMarker;
            }

            WriteValueBeforeSeparator(A_0.Value);
            WriteValueBeforeSeparator(A_0.m_formattingString);
        }
        else
            xmlWriter.WriteString(CleanControlChars(A_0.Code));

        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }
    private string CleanControlChars(string A_0)
    {
        A_0 = A_0.Replace('\u0001', ' ');
        A_0 = A_0.Replace('\u000B', ' ');
        return A_0;
    }
    private void WriteValueBeforeSeparator(string A_0)
    {
        if (A_0 == null || A_0 == string.Empty)
            return;

        int index = A_0.IndexOf('\u0001');
        if (index == -1)
            xmlWriter.WriteString(A_0);
        else
            xmlWriter.WriteString(A_0.Substring(0, index));

    }
    #endregion

    #region Write object functions

    /// <summary>
    /// Write a picture field as a picture.
    /// </summary>
    /// <param name="A_0">Field.</param>
    private void WritePictureField(Field A_0)
    {
        String[] fieldSubString;
        String szFormat;
        String fieldProp;
        Image image;

        String prog;
        // The first quoted part of the code is the picture source: INCLUDEPICTURE "pic.png" \d
        // splits on quotes to give "pic.png". Code with no quote, or with an empty first quote,
        // returns before anything is written.
        fieldSubString = A_0.Code.Trim().Split(new Char[] { '"' });
        prog = fieldSubString.Length > 1 ? fieldSubString[1] : null;
        if (string.IsNullOrEmpty(prog))
            return;

        ᜣ();

        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 2), WelriTec.BookmarkStart.b("", 2));
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 2), WelriTec.BookmarkStart.b("", 2));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 2), WelriTec.BookmarkStart.b("", 2), WelriTec.BookmarkStart.b("", 2), WelriTec.BookmarkStart.b("", 2));
        xmlWriter.WriteString(WelriTec.BookmarkStart.b("", 2) + prog + WelriTec.BookmarkStart.b("", 2));
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        WriteSpacerRun();

        bool hasPicture = false;
        DocPicture docpicture = null;
        // The enumerator is disposed in finally, as a foreach would do, even when the loop breaks
        // out early on the first DocPicture found in the field's range.
        System.Collections.IEnumerator compEnum = A_0.Range.GetEnumerator();

        try
        {
            DocumentObject documentObj;
            while (compEnum.MoveNext())
            {

                documentObj = (DocumentObject)compEnum.Current;
                if (documentObj is DocPicture)
                {
                    docpicture = documentObj as DocPicture;
                    docpicture.ᜀ(A_0.Owner);
                    hasPicture = true;
                    break;
                }
            }
        }
        finally
        {
            IDisposable disposable = compEnum as IDisposable;
            if (disposable != null)
                disposable.Dispose();
        }

        // If the range holds no picture, one is loaded from the source. If loading fails, only the
        // separator run is written after the code run, and no picture element is written.
        if (!hasPicture)
        {
            image = LoadImageFromSource(prog);
            if (image == null)
            {
                WriteSeparatorRun();
                return;
            }
            docpicture = new DocPicture(A_0.Document);
            docpicture.LoadImage(image);
            docpicture.ᜀ(A_0.Owner);
        }

        // The picture's width and height are written as text inside fieldProp. szFormat and
        // textFormat become attribute values on the innermost element.
        szFormat = ᜀ(docpicture, false, (DocOleObject)null);
        string textFormat = RecordHeaderFooterReference(prog, A_0);

        fieldProp = WelriTec.BookmarkStart.b("", 2) + docpicture.Width.ToString() +
                                    WelriTec.BookmarkStart.b("", 2) +
                                    docpicture.Height.ToString() +
                                    WelriTec.BookmarkStart.b("", 2);
        string dataitem = fieldProp.Replace(WelriTec.BookmarkStart.b("", 2), WelriTec.BookmarkStart.b("", 2));

        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 2), WelriTec.BookmarkStart.b("", 2));
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 2), WelriTec.BookmarkStart.b("", 2));

        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 2), WelriTec.BookmarkStart.b("", 2));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 2), dataitem);
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 2), WelriTec.BookmarkStart.b("", 2));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 2), WelriTec.BookmarkStart.b("", 2), szFormat);
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 2), WelriTec.BookmarkStart.b("", 2), textFormat);
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();

        // The picture was written from the field itself, so the separator, picture and end mark
        // that follow are flagged for skipping before the separator run is closed.
        SkipFieldParagraphs(A_0);
        WriteSeparatorRun();
    }

    /// <summary>
    /// Loads an image from a URI or a file.
    /// </summary>
    /// <param name="A_0">URI or file path.</param>
    /// <returns>The image, or null.</returns>
    public Image LoadImageFromSource(String A_0)
    {
        Image image = null;

        // load from Uri
        if (System.Uri.IsWellFormedUriString(A_0, UriKind.RelativeOrAbsolute))
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(A_0);
                request.Timeout = 5000;//Timeout time 5s
                request.AllowWriteStreamBuffering = true;

                WebResponse response = request.GetResponse();
                Stream stream = response.GetResponseStream();

                // The response is copied into a MemoryStream because Image.FromStream needs its
                // stream to stay open as long as the image is used, and the response is closed
                // right after.
                MemoryStream memoryStream = new MemoryStream();
                stream.CopyTo(memoryStream);
                memoryStream.Position = 0;
                image = System.Drawing.Image.FromStream(memoryStream);
                response.Close();
            }
            catch (Exception)
            {
            }

        }

        // load from file
        if (File.Exists(A_0))
            image = System.Drawing.Image.FromFile(A_0);

        return image;
    }

    #endregion
    /// <summary>
    /// Marks the separator, picture and end mark that follow the field as skipped.
    /// </summary>
    private void SkipFieldParagraphs(Field A_0)
    {
        ParagraphBase paraBase1 = FindNextParagraphItem((ParagraphBase)A_0);
        ParagraphBase paraBase2 = null;
        ParagraphBase paraBase3 = null;

        // All three items are marked only when the exact sequence is found: a FieldMark whose type
        // is default(FieldMarkType), then a DocPicture, then a FieldEnd mark. Any other sequence
        // leaves every item unmarked.
        if (paraBase1 is FieldMark && (paraBase1 as FieldMark).Type == default(FieldMarkType))
        {
            paraBase2 = FindNextParagraphItem(paraBase1);
            if (paraBase2 is DocPicture)
            {
                paraBase3 = FindNextParagraphItem(paraBase2);
                if ((paraBase3 is FieldMark) && (paraBase3 as FieldMark).Type == FieldMarkType.FieldEnd)
                {
                    paraBase1.SkipDocxItem = true;
                    paraBase2.SkipDocxItem = true;
                    paraBase3.SkipDocxItem = true;
                }
            }
        }
    }

    #endregion

}
