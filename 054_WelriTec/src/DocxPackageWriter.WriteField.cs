/*
 * Serializes a document field into the writer's output. WriteField2 routes each field by type:
 * fields it cannot export are only pushed onto the field stack, a few types go to dedicated
 * writers, and the rest get a start mark, a character format and instruction text. WriteMergeField
 * writes a picture-bearing field as a quoted name, a separator and image markup, and registers the
 * name through RegisterReference for the image title. SkipFieldMarks and FindNextParagraphItem
 * walk forward through paragraph items to flag the marks and picture that follow, and the methods
 * share the field stack, the meta maps and hasCustomXmlParts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocxPackageWriter : IDisposable
{
 private void WriteField2(Field field)
 {
    FieldType type;
    // Nothing is emitted for a field that cannot be exported; it is only queued on the stack and
    // the method returns.
    if (!IsExportableFieldType(field.Type))
    {
        EnsureFieldStack().Push(field);
        return;
    }
    type = field.Type;
    switch (type)
    {
    case FieldType.FieldAdvance:
    case FieldType.FieldAddressBlock:
    WriteAddressBlockField(field);
    return;
    case FieldType.FieldHyperlink:
    // Hyperlinks set hasCustomXmlParts before being handed to WriteField.
    hasCustomXmlParts = true;
    WriteField(field);
    return;
    case FieldType.FieldFileName:
    WriteFieldCode(field);
    return;
    case FieldType.FieldNext:
    // FieldNext writes its result only while it has not been converted to text, so a converted
    // field produces no output here.
    if (!field.ConvertedToText)
    {
        WriteFieldResult(field);
    }
    return;
    case FieldType.FieldIncludePicture:
    WriteMergeField(field);
    return;
    }

    WriteFieldStart(field);
    writer.WriteStartElement("", namespaceMap[""]);
    WriteCharacterFormat(field.CharacterFormat);
    // The element opened for the instruction text depends on whether the character format marks a
    // deleted revision.
    if (field.CharacterFormat.IsDeleteRevision)
        writer.WriteStartElement("", namespaceMap[""]);
    else
        writer.WriteStartElement("", namespaceMap[""]);

    // Index entry, index, unknown, page, page reference and macro button fields are written
    // without this attribute; every other type gets it.
    if (field.Type != FieldType.FieldIndexEntry
        && field.Type != FieldType.FieldIndex
        && field.Type != FieldType.FieldUnknown
        && field.Type != FieldType.FieldPage
        && field.Type != FieldType.FieldPageRef
        && field.Type != FieldType.FieldMacroButton)
    {
        writer.WriteAttribute("", "", "", "");
    }

    // An explicit code takes precedence; otherwise the code is rebuilt from the type's code, the
    // case switch for the text format, the value and the formatting string.
    if (!string.IsNullOrEmpty(field.Code))
    {
        writer.WriteText(CleanText(field.Code));
    }
    else
    {
        writer.WriteText(GetFieldCode(field.Type));
        writer.WriteText(GetCaseSwitch2(field.TextFormat));
        if (field.Value == "")
        {
            field.m_fieldValue = QuoteString;
        }
        else if (field.Value != string.Empty
            && field.Value.Contains("")
            && field.Value.Length > 1
            && !field.Value.StartsWith("")
            && !field.Value.Contains(QuoteString)
            && field.Type != FieldType.FieldFormula
            && field.Type != FieldType.FieldExpression)
        {
            // The value is wrapped in QuoteString on both sides, but never for formula or
            // expression fields or for a value that already contains QuoteString.
            field.m_fieldValue = QuoteString + field.Value + QuoteString;
        }
        WriteUntilSeparator(field.Value);
        WriteUntilSeparator(field.FormattingString);
    }
    writer.WriteEndElement();
    writer.WriteEndElement();
 }

 private string CleanText(string strCode)
 {
    // Separator (\x0001) and vertical-tab (\x000b) characters become spaces, so "A\x0001B" is
    // written as "A B".
    strCode = strCode.Replace('\x0001', ' ');
    strCode = strCode.Replace('\x000b', ' ');
    return strCode;
 }

 private void WriteUntilSeparator(string str)
 {
    int separatorIndex;
    if (str == null || str == string.Empty)
        return;
    // Only the text before the first \x0001 is written: "PAGE\x0001x" writes "PAGE", and a null or
    // empty string writes nothing.
    separatorIndex = str.IndexOf('\x0001');
    if (separatorIndex == -1)
        writer.WriteText(str);
    else
        writer.WriteText(str.Substring(0, separatorIndex));
 }

 private void WriteMergeField(Field field)
 {
    MergeField mergeField;
    string fieldName;
    string[] codeStrings;
    bool isWriteImage;
    DocPicture picture;
    Image image;

    string code = field.Code;
    code = code.Trim();
    // Splitting on double quotes puts the first quoted segment at index 1: INCLUDEPICTURE "a.png"
    // \d gives "a.png". Unquoted code falls back to the second space-separated token, so
    // INCLUDEPICTURE a.png also gives a.png.
    codeStrings = code.Split('"');
    fieldName = string.Empty;
    // The name is only extracted, and an empty one only ends the method, when the next sibling is
    // not a MergeField.
    if (!(field.NextSibling is MergeField))
    {
        if (codeStrings.Length > 1)
        {
            fieldName = codeStrings[1];
        }
        else
        {
            codeStrings = code.Split(' ');
            fieldName = codeStrings[1];
        }
        if (string.IsNullOrEmpty(fieldName))
            return;
    }

    WriteFieldEnd();
    writer.WriteStartElement("", namespaceMap[""]);
    writer.WriteStartElement("", namespaceMap[""]);
    writer.WriteAttribute("", "", "", "");
    if (field.NextSibling is MergeField)
    {
        mergeField = field.NextSibling as MergeField;
        // With a MergeField sibling, the converted state of that sibling decides what is written;
        // an unconverted sibling is then written recursively, closed with a separator and trailer,
        // and flagged IsSkip.
        if (mergeField.ConvertedToText)
            writer.WriteText(code);
        else
            writer.WriteText("");
        writer.WriteEndElement();
        writer.WriteEndElement();
        if (!mergeField.ConvertedToText)
        {
            WriteMergeField(mergeField);
            WriteSeparator();
            WriteTrailer();
            mergeField.IsSkip = true;
        }
        return;
    }

    writer.WriteText(QuoteString + fieldName + QuoteString);
    writer.WriteEndElement();
    writer.WriteEndElement();

    WriteSeparator();
    isWriteImage = false;
    picture = null;
    // Only the first DocPicture in the field's range is used, and it is given the field's owner.
    foreach (DocumentObject item in field.Range)
    {
        if (item is DocPicture)
        {
            picture = item as DocPicture;
            picture.SetOwner(field.Owner);
            isWriteImage = true;
            break;
        }
    }
    if (isWriteImage == false)
    {
        // Without a picture in the range, the field name is treated as a URI or file path; if
        // nothing loads, only the trailer is written and no image markup appears.
        image = LoadImageSource(fieldName);
        if (image == null)
        {
            WriteTrailer();
            return;
        }
        picture = new DocPicture(field.Document);
        picture.LoadImage(image);
        picture.SetOwner(field.Owner);
    }

    string attribute = ResolvePictureSource(picture, false, null);
    string code1 = RegisterReference(fieldName, field);

    // The style comes from the picture size, so a 100 by 50 picture gives "width:100px;
    // height:50px; ".
    string shapesStyle = "width:" + picture.Width.ToString() + "px; height:" + picture.Height.ToString() + "px; ";
    shapesStyle = shapesStyle.Replace(QuoteString, "'");

    writer.WriteStartElement("table", namespaceMap["table"]);
    writer.WriteStartElement("tr", namespaceMap["tr"]);
    writer.WriteStartElement("td", namespaceMap["td"]);
    writer.WriteAttribute("style", shapesStyle);
    writer.WriteStartElement("imagedata", namespaceMap["imagedata"]);
    writer.WriteAttribute("src", namespaceMap["src"], attribute);
    writer.WriteAttribute("o:title", namespaceMap["o:title"], code1);
    writer.WriteEndElement();
    writer.WriteEndElement();
    writer.WriteEndElement();
    writer.WriteEndElement();
    // After the image markup, the mark, picture and end mark that follow the field are flagged
    // with SkipDocxItem.
    SkipFieldMarks(field);
    WriteTrailer();
 }

 public Image LoadImageSource(string source)
 {
    Image image = null;
    // Any well-formed URI, relative ones included, takes the web branch with a 5000 ms timeout,
    // where every exception yields null. Only strings that are not well-formed URIs are tried as
    // existing files.
    if (Uri.IsWellFormedUriString(source, UriKind.RelativeOrAbsolute))
    {
        try
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(source);
            request.Timeout = 5000;
            request.AllowWriteStreamBuffering = true;
            WebResponse response = request.GetResponse();
            Stream responseStream = response.GetResponseStream();
            MemoryStream buffer = new MemoryStream();
            // The response is copied into memory and rewound so the image is decoded from a stream
            // that stays usable after the response is closed.
            responseStream.CopyTo(buffer);
            buffer.Position = 0;
            image = Image.FromStream(buffer);
            response.Close();
        }
        catch (Exception)
        {
        }
    }
    else if (File.Exists(source))
    {
        image = Image.FromFile(source);
    }
    return image;
 }

 private void SkipFieldMarks(Field field)
 {
    ParagraphBase fieldMarkStart, picture, fieldMarkEnd;
    fieldMarkStart = FindNextParagraphItem(field);
    if (fieldMarkStart == null || !(fieldMarkStart is FieldMark))
        return;
    // Only a mark whose type equals the enum's default value starts the skip; any other mark
    // leaves everything unflagged.
    if ((fieldMarkStart as FieldMark).Type != default(FieldMarkType))
        return;

    picture = FindNextParagraphItem(fieldMarkStart);
    // The scan moves to the first DocPicture and then to the first FieldEnd mark. If either is
    // missing nothing is flagged, so the three items are flagged together or not at all.
    while (picture != null && !(picture is DocPicture))
    {
        picture = FindNextParagraphItem(picture);
    }
    if (picture == null)
        return;

    fieldMarkEnd = FindNextParagraphItem(picture);
    while (fieldMarkEnd != null
        && !(fieldMarkEnd is FieldMark && (fieldMarkEnd as FieldMark).Type == FieldMarkType.FieldEnd))
    {
        fieldMarkEnd = FindNextParagraphItem(fieldMarkEnd);
    }
    if (fieldMarkEnd == null)
        return;

    fieldMarkStart.SkipDocxItem = true;
    picture.SkipDocxItem = true;
    fieldMarkEnd.SkipDocxItem = true;
 }

 private string RegisterReference(string code, Field field)
 {
    Dictionary<string, string> value;
    HeaderFooter hf;
    string headerFooterKey;
    code = QuoteString + code;
    // Each call takes a fresh identifier as the key, and the stored value is the name prefixed
    // with QuoteString.
    string codeKey = NextIdentifier();
    hf = field.OwnerParagraph.GetOwnerHeaderFooter();
    // Body fields go into the flat meta map; header and footer fields are grouped under the key
    // their header or footer has in headerFooters.
    if (hf == null)
    {
        GetMetaMap().Add(codeKey, code);
        return codeKey;
    }

    headerFooterKey = string.Empty;
    // If the header or footer appears under several keys, the last match in enumeration order
    // wins, and with no match the key stays empty.
    foreach (HeaderFooterType hft in headerFooters.Keys)
    {
        Dictionary<string, HeaderFooter> dicItem = headerFooters[hft];
        foreach (string key in dicItem.Keys)
        {
            if (dicItem[key] == hf)
            {
                headerFooterKey = key;
            }
        }
    }

    if (!GetNestedMetaMap().ContainsKey(headerFooterKey))
    {
        value = new Dictionary<string, string>();
        value.Add(codeKey, code);
        GetNestedMetaMap().Add(headerFooterKey, value);
    }
    else
    {
        value = bookmarkMap[headerFooterKey];
        value.Add(codeKey, code);
    }
    return codeKey;
 }

 private ParagraphBase FindNextParagraphItem(ParagraphBase item)
 {
    // At the end of a paragraph the search reads the text body items from the paragraph's own
    // index onward. It returns the first item of the first non-empty paragraph and null on
    // reaching any non-paragraph item.
    if (item.NextSibling == null)
    {
        Paragraph para = item.OwnerParagraph;
        int index = para.Index;
        for (int i = index; i < para.OwnerTextBody.Items.Count; i++)
        {
            if (!(para.OwnerTextBody.Items[i] is Paragraph))
            {
                return null;
            }
            if ((para.OwnerTextBody.Items[i] as Paragraph).Items.Count > 0)
            {
                return (para.OwnerTextBody.Items[i] as Paragraph).Items[0];
            }
        }
        return null;
    }
    return item.NextSibling as ParagraphBase;
 }
}
