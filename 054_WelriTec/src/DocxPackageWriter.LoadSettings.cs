using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Fields;

internal partial class DocxPackageWriter : IDisposable
{
    private void LoadSettings(System.IO.Stream xmlStream)
    {
        System.Xml.XmlReader sdt = XmlReaderFactory.Create(xmlStream);
        sdt.ReadToFollowing(BookmarkStart.b("", 4), tagNames[BookmarkStart.b("", 4)]);

        if (sdt.LocalName != BookmarkStart.b("", 4))
        {
            return;
        }

        string id = sdt.GetAttribute(BookmarkStart.b("", 4));
        if (id == null)
        {
            return;
        }

        sdt.ReadOuterXml();

        RegisterKeyword(id);
    }

#if WELRITEC_DPW29_SETTING_SYMBOL_COPY // WriteSetting .. CaseSwitchFor again: built in DocxPackageWriter.RegisterKeyword (RegisterKeyword, WriteSymbol, WriteMergeField, BuildFieldCode, WriteFieldText, GetCaseSwitch)
    private void WriteSetting(string id)
    {
        string tagValue = null;
        int idType = -1;

        if (id != null)
        {
            if (LookupTables.SettingIndices == null)
            {
                Dictionary<string, int> indices = new Dictionary<string, int>(14);
                indices.Add(BookmarkStart.b("", 18), 0);
                indices.Add(BookmarkStart.b("", 18), 1);
                indices.Add(BookmarkStart.b("", 18), 2);
                indices.Add(BookmarkStart.b("", 18), 3);
                indices.Add(BookmarkStart.b("", 18), 4);
                indices.Add(BookmarkStart.b("", 18), 5);
                indices.Add(BookmarkStart.b("", 18), 6);
                indices.Add(BookmarkStart.b("", 18), 7);
                indices.Add(BookmarkStart.b("", 18), 8);
                indices.Add(BookmarkStart.b("", 18), 9);
                indices.Add(BookmarkStart.b("", 18), 10);
                indices.Add(BookmarkStart.b("", 18), 11);
                indices.Add(BookmarkStart.b("", 18), 12);
                indices.Add(BookmarkStart.b("", 18), 13);
                LookupTables.SettingIndices = indices;
            }

            if (!LookupTables.SettingIndices.TryGetValue(id, out idType))
            {
                idType = -1;
            }
        }

        switch (idType)
        {
            case 0:
            case 1:
                tagValue = BookmarkStart.b("", 18);
                break;
            case 2:
                tagValue = BookmarkStart.b("", 18);
                break;
            case 3:
                tagValue = BookmarkStart.b("", 18);
                break;
            case 4:
                tagValue = BookmarkStart.b("", 18);
                break;
            case 5:
                tagValue = BookmarkStart.b("", 18);
                break;
            case 6:
                tagValue = BookmarkStart.b("", 18);
                break;
            case 7:
                tagValue = BookmarkStart.b("", 18);
                break;
            case 8:
                tagValue = BookmarkStart.b("", 18);
                break;
            case 9:
                tagValue = BookmarkStart.b("", 18);
                break;
            case 10:
                tagValue = BookmarkStart.b("", 18);
                break;
            case 11:
                tagValue = BookmarkStart.b("", 18);
                break;
            case 12:
                tagValue = BookmarkStart.b("", 18);
                break;
            case 13:
                tagValue = BookmarkStart.b("", 18);
                break;
            default:
                tagValue = BookmarkStart.b("", 18);
                break;
        }

        if (tagValue != null && !UsedSettings().Contains(tagValue))
        {
            UsedSettings().Add(tagValue);
        }
    }

    private void WriteSymbol(Symbol symbol)
    {
        if (fontNames == null)
        {
            fontNames = new List<string>();
        }

        writer.WriteStartElement(BookmarkStart.b("", 18), tagNames[BookmarkStart.b("", 18)]);

        WriteRunProperties(symbol.CharacterFormat);

        writer.WriteStartElement(BookmarkStart.b("", 18), tagNames[BookmarkStart.b("", 18)]);

        writer.WriteAttributeString(BookmarkStart.b("", 18), tagNames[BookmarkStart.b("", 18)], BookmarkStart.b("", 18) +
            Convert.ToString(symbol.CharacterCode, 16).ToUpper());

        writer.WriteAttributeString(BookmarkStart.b("", 18), tagNames[BookmarkStart.b("", 18)], symbol.FontName);

        if (!fontNames.Contains(symbol.FontName))
        {
            fontNames.Add(symbol.FontName);
        }

        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private void WriteMergeField(MergeField mergeField)
    {
        if (mergeField.IsToTextOfMergeFieldEvent && mergeField.ConvertedToText && mergeField.Text != null)
        {
            WriteMergeFieldText(mergeField);
            return;
        }

        if (mergeField.ConvertedToText && mergeField.Text != null)
        {
            WriteMergeField2(mergeField);
            return;
        }

        if (mergeField.CharacterFormat.IsDefault)
        {
            writer.WriteStartElement(BookmarkStart.b("", 0), tagNames[BookmarkStart.b("", 0)]);
            WriteTextItem(mergeField);

            if (mergeField.TextItems.Count > 0)
            {
                int count = mergeField.TextItems.Count;
                for (int i = 0; i < count; i++)
                {
                    WriteParagraphItem(mergeField.TextItems[i]);
                }
            }
            else
            {
                writer.WriteStartElement(BookmarkStart.b("", 0), tagNames[BookmarkStart.b("", 0)]);
                WriteRunProperties(mergeField.CharacterFormat);
                WriteTextWithBreaks(mergeField.Text, false);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
            return;
        }

        WriteEmptyField();
        writer.WriteStartElement(BookmarkStart.b("", 0), tagNames[BookmarkStart.b("", 0)]);
        WriteRunProperties(mergeField.CharacterFormat);

        if (mergeField.CharacterFormat.IsDeleteRevision)
        {
            writer.WriteStartElement(BookmarkStart.b("", 0), tagNames[BookmarkStart.b("", 0)]);
        }
        else
        {
            writer.WriteStartElement(BookmarkStart.b("", 0), tagNames[BookmarkStart.b("", 0)]);
        }

        writer.WriteAttributeString(BookmarkStart.b("", 0), BookmarkStart.b("", 0), BookmarkStart.b("", 0), BookmarkStart.b("", 0));
        writer.WriteString(BuildFieldCode(mergeField));
        writer.WriteEndElement();
        writer.WriteEndElement();
        CloseFieldGroup();

        if (mergeField.TextItems.Count > 0)
        {
            int count = mergeField.TextItems.Count;
            for (int i = 0; i < count; i++)
            {
                WriteParagraphItem(mergeField.TextItems[i]);
            }
        }
        else
        {
            writer.WriteStartElement(BookmarkStart.b("", 0), tagNames[BookmarkStart.b("", 0)]);
            WriteRunProperties(mergeField.CharacterFormat);
            WriteTextWithBreaks(mergeField.Text, false);
            writer.WriteEndElement();
        }

        WriteEmptyBookmark();
    }

    private string BuildFieldCode(MergeField mergeField)
    {
        StringBuilder field = new StringBuilder();

        field.Append(BookmarkStart.b("", 8));

        if (mergeField.Prefix != string.Empty)
        {
            field.AppendFormat(mergeField.Prefix, new object[] { });
            field.Append(BookmarkStart.b("", 8));
        }

        field.Append(mergeField.FieldName);


        if (mergeField.TextBefore != string.Empty)
        {
            field.Append(BookmarkStart.b("", 8) + Backslash +
                BookmarkStart.b("", 8));

            field.Append(mergeField.TextBefore);

        }


        if (mergeField.TextAfter != string.Empty)
        {

            field.Append(BookmarkStart.b("", 8) + Backslash +
                BookmarkStart.b("", 8));

            field.Append(mergeField.TextAfter);

        }

        if (!string.IsNullOrEmpty(mergeField.DateFormat))
        {
            field.Append(BookmarkStart.b("", 8) + Backslash +
                BookmarkStart.b("", 8));

            field.Append(FieldMarker +
                mergeField.DateFormat + FieldMarker);
        }

        if (!string.IsNullOrEmpty(mergeField.NumberFormat))
        {

            field.Append(BookmarkStart.b("", 8) + Backslash +
                BookmarkStart.b("", 8));

            field.Append(FieldMarker +
                mergeField.NumberFormat + FieldMarker);

        }

        if (mergeField.TextFormat != WelriTec.Documents.TextFormat.None)
        {
            field.Append(BookmarkStart.b("", 8) + Backslash +
                BookmarkStart.b("", 8));

            field.Append(CaseSwitchFor(mergeField.TextFormat));
        }

        field.Append(mergeField.FormattingString);

        return field.ToString();
    }

    private void WriteTextItem(MergeField mergeField)
    {
        writer.WriteAttributeString(BookmarkStart.b("", 13), tagNames[BookmarkStart.b("", 13)],
           BuildFieldCode(mergeField));
    }

    private string CaseSwitchFor(WelriTec.Documents.TextFormat textFormat)
    {
        string textFormatingSwitches = string.Empty;
        switch (textFormat)
        {
            case WelriTec.Documents.TextFormat.Uppercase:
                textFormatingSwitches = BookmarkStart.b("", 1);
                break;
            case WelriTec.Documents.TextFormat.Lowercase:
                textFormatingSwitches = BookmarkStart.b("", 1);
                break;
            case WelriTec.Documents.TextFormat.FirstCapital:
                textFormatingSwitches = BookmarkStart.b("", 1);
                break;
            case WelriTec.Documents.TextFormat.Titlecase:
                textFormatingSwitches = BookmarkStart.b("", 1);
                break;
        }
        return (textFormatingSwitches);
    }
#endif
}
