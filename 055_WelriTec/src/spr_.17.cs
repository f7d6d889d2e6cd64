/*
 * Emits document fields as a sequence of calls on nzz: included pictures, general fields and
 * simple fields. For a picture field, the image path is read from the field code. The image is
 * taken from the field's own range, or else loaded from a web address or a local file. Its path is
 * then registered under a generated key, grouped by header/footer or kept for the body, and the
 * field's separator, picture and end marks are flagged with SkipDocxItem. GetNextItem lets that
 * flagging walk across paragraph boundaries. A field followed by an unconverted merge field hands
 * it to ᜄ and marks it IsSkip instead of writing a picture.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Interface;

internal partial class sprᬶ : IDisposable
{
    private void WriteIncludePictureField(WelriTec.Fields.Field field)
    {
        string code = field.Code;
        code = code.Trim();
        // The path is the text after the first double quote, e.g. INCLUDEPICTURE "img/a.png" \d
        // gives parts[1] = img/a.png; without quotes the second space-separated word is used
        // instead.
        string[] parts = code.Split(new char[1] { '"' });
        string path = string.Empty;
        // The path is extracted only when no merge field follows; with a merge field, path stays
        // empty and the early return below is not reached.
        if (!(field.NextSibling is MergeField))
        {
            if (parts.Length > 1)
            {
                path = parts[1];
            }
            else
            {
                parts = code.Split(new char[1] { ' ' });
                path = parts.Length > 1 ? parts[1] : string.Empty;
            }
            // Without a usable path nothing at all is emitted for this field.
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
        }
        ᜦ();
        nzz.ᜃ(ColumnCollection.b("", 0), odc[ColumnCollection.b("", 0)]);
        nzz.ᜃ(ColumnCollection.b("", 0), odc[ColumnCollection.b("", 0)]);
        nzz.ᜀ(ColumnCollection.b("", 0), ColumnCollection.b("", 0), ColumnCollection.b("", 0), ColumnCollection.b("", 0));
        MergeField mergeField = field.NextSibling as MergeField;
        if (mergeField != null)
        {
            // A converted merge field gets the trimmed field code as text; an unconverted one gets
            // a constant text instead.
            if (mergeField.ConvertedToText)
            {
                nzz.ᜀ(code);
            }
            else
            {
                nzz.ᜀ(ColumnCollection.b("", 0));
            }
            nzz.ᜁ();
            nzz.ᜁ();
            // Only an unconverted merge field is passed to ᜄ and flagged IsSkip here.
            if (!mergeField.ConvertedToText)
            {
                ᜄ(mergeField);
                ᜨ();
                ᜧ();
                mergeField.IsSkip = true;
            }
        }
        else
        {
            nzz.ᜀ(ColumnCollection.b("", 0) + path + ColumnCollection.b("", 0));
            nzz.ᜁ();
            nzz.ᜁ();
        }
        // The picture itself is written only for fields without a following merge field.
        if (field.NextSibling is MergeField)
        {
            return;
        }
        ᜨ();
        bool found = false;
        DocPicture picture = null;
        // An image already stored in the field's range is preferred, and only the first DocPicture
        // found is used.
        foreach (DocumentObject item in field.Range)
        {
            if (item is DocPicture)
            {
                picture = item as DocPicture;
                picture.ᜀ(field.Owner);
                found = true;
                break;
            }
        }
        if (!found)
        {
            // Otherwise the picture is rebuilt from the path; if loading yields null, ᜧ() still
            // runs after the ᜨ() call above, in the same order as the normal exit.
            System.Drawing.Image image = LoadImage(path);
            if (image == null)
            {
                ᜧ();
                return;
            }
            picture = new DocPicture(field.Document);
            picture.LoadImage(image);
            picture.ᜀ(field.Owner);
        }
        string imageKey = ᜀ(picture, false, (DocOleObject)null);
        string pathKey = RegisterImagePath(path, field);
        // Size is built from the picture's Width and Height between constant pieces, then a
        // constant substring is replaced in it.
        string size = ColumnCollection.b("", 0) + picture.Width.ToString() + ColumnCollection.b("", 0) + picture.Height.ToString() + ColumnCollection.b("", 0);
        size = size.Replace(ColumnCollection.b("", 0), ColumnCollection.b("", 0));
        nzz.ᜃ(ColumnCollection.b("", 0), odc[ColumnCollection.b("", 0)]);
        nzz.ᜃ(ColumnCollection.b("", 0), odc[ColumnCollection.b("", 0)]);
        nzz.ᜃ(ColumnCollection.b("", 0), odc[ColumnCollection.b("", 0)]);
        nzz.ᜂ(ColumnCollection.b("", 0), size);
        nzz.ᜃ(ColumnCollection.b("", 0), odc[ColumnCollection.b("", 0)]);
        nzz.ᜁ(ColumnCollection.b("", 0), odc[ColumnCollection.b("", 0)], imageKey);
        nzz.ᜁ(ColumnCollection.b("", 0), odc[ColumnCollection.b("", 0)], pathKey);
        nzz.ᜁ();
        nzz.ᜁ();
        nzz.ᜁ();
        nzz.ᜁ();
        // The separator, picture and end marks are flagged only after their content has been
        // emitted here.
        SkipFieldResult(field);
        ᜧ();
    }

    public System.Drawing.Image LoadImage(string path)
    {
        System.Drawing.Image result = null;
        // Any string accepted as a relative or absolute URI goes to the web branch; only strings
        // rejected there reach the File.Exists check.
        if (Uri.IsWellFormedUriString(path, UriKind.RelativeOrAbsolute))
        {
            // Every exception from the request, the download or decoding is swallowed, leaving
            // result null; the request waits at most 5000 ms.
            try
            {
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(path);
                httpWebRequest.Timeout = 5000;
                httpWebRequest.AllowWriteStreamBuffering = true;
                WebResponse response = httpWebRequest.GetResponse();
                Stream stream = response.GetResponseStream();
                MemoryStream memoryStream = new MemoryStream();
                stream.CopyTo(memoryStream);
                result = System.Drawing.Image.FromStream(memoryStream);
                response.Close();
            }
            catch (Exception)
            {
            }
        }
        else if (File.Exists(path))
        {
            // This call is outside the try, so exceptions from FromFile reach the caller; a
            // missing file simply returns null.
            result = System.Drawing.Image.FromFile(path);
        }
        return result;
    }

    private void SkipFieldResult(WelriTec.Fields.Field field)
    {
        ParagraphBase separator = GetNextItem(field);
        ParagraphBase end = null;
        ParagraphBase picture = null;
        // Nothing is flagged unless all three are found in order: a FieldMark of the enum's
        // default type directly after the field, then the first DocPicture, then the first
        // FieldEnd mark.
        if (separator == null || !(separator is FieldMark) || (separator as FieldMark).Type != default(FieldMarkType))
        {
            return;
        }
        picture = GetNextItem(separator);
        while (picture != null && !(picture is DocPicture))
        {
            picture = GetNextItem(picture);
        }
        if (picture == null)
        {
            return;
        }
        end = GetNextItem(picture);
        while (end != null && !(end is FieldMark && (end as FieldMark).Type == FieldMarkType.FieldEnd))
        {
            end = GetNextItem(end);
        }
        if (end == null)
        {
            return;
        }
        // Flags are set only here, so a partial match leaves every item unflagged.
        separator.SkipDocxItem = true;
        picture.SkipDocxItem = true;
        end.SkipDocxItem = true;
    }

    private string RegisterImagePath(string path, WelriTec.Fields.Field field)
    {
        // The stored value is a constant prefix plus the path, while the returned key comes from
        // ᜆ().
        path = ColumnCollection.b("", 12) + path;
        string key = ᜆ();
        WelriTec.HeaderFooter owner = field.OwnerParagraph.bdu();
        if (owner != null)
        {
            string result = string.Empty;
            // The header/footer's name is found by reference; if several entries match the last
            // wins, and if none match result stays empty so the path is grouped under the empty
            // name.
            foreach (HeaderFooterType type in obg.Keys)
            {
                Dictionary<string, WelriTec.HeaderFooter> dictionary = obg[type];
                foreach (string name in dictionary.Keys)
                {
                    if ((object)dictionary[name] == (object)owner)
                    {
                        result = name;
                    }
                }
            }
            if (odq().ContainsKey(result))
            {
                Dictionary<string, string> dictionary = oci[result];
                // Dictionary.Add throws ArgumentException if key is already present in that group.
                dictionary.Add(key, path);
            }
            else
            {
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                dictionary.Add(key, path);
                odq().Add(result, dictionary);
            }
        }
        else
        {
            // Paths of fields outside any header or footer go to the single collection returned by
            // odr().
            odr().Add(key, path);
        }
        return key;
    }

    private ParagraphBase GetNextItem(ParagraphBase item)
    {
        if (item.NextSibling != null)
        {
            // A sibling that is not a ParagraphBase yields null here instead of continuing the
            // search.
            return item.NextSibling as ParagraphBase;
        }
        Paragraph ownerParagraph = item.OwnerParagraph;
        int index = ownerParagraph.beh();
        // Scans body items from the position given by beh(), skipping empty paragraphs and
        // returning the first item of the next non-empty one; any non-paragraph region ends the
        // search with null.
        while (index < ownerParagraph.OwnerTextBody.Items.Count)
        {
            BodyRegion bodyRegion = ownerParagraph.OwnerTextBody.Items[index++];
            if (bodyRegion is Paragraph)
            {
                if ((bodyRegion as Paragraph).Items.Count > 0)
                {
                    return (bodyRegion as Paragraph).Items[0];
                }
                continue;
            }
            return null;
        }
        return null;
    }

    private void WriteField(WelriTec.Fields.Field field)
    {
        string prefix = ColumnCollection.b("", 12);
        if (field.Type == FieldType.FieldAddressBlock)
        {
            prefix = ColumnCollection.b("", 12);
        }
        nzz.ᜃ(ColumnCollection.b("", 12), odc[ColumnCollection.b("", 12)]);
        ᜊ(field.CharacterFormat);
        nzz.ᜃ(ColumnCollection.b("", 12), odc[ColumnCollection.b("", 12)]);
        nzz.ᜁ(ColumnCollection.b("", 12), odc[ColumnCollection.b("", 12)], ColumnCollection.b("", 12));
        // Locked fields get one extra four-argument call.
        if (field.IsLocked)
        {
            nzz.ᜀ(ColumnCollection.b("", 12), ColumnCollection.b("", 12), odc[ColumnCollection.b("", 12)], ColumnCollection.b("", 12));
        }
        nzz.ᜁ();
        nzz.ᜁ();
        nzz.ᜃ(ColumnCollection.b("", 12), odc[ColumnCollection.b("", 12)]);
        nzz.ᜃ(ColumnCollection.b("", 12), odc[ColumnCollection.b("", 12)]);
        nzz.ᜀ(ColumnCollection.b("", 12), ColumnCollection.b("", 12), ColumnCollection.b("", 12), ColumnCollection.b("", 12));
        // The field value and its formatting string are emitted as one text after prefix.
        nzz.ᜀ(prefix + field.Value + field.FormattingString);
        nzz.ᜅ(ColumnCollection.b("", 12));
        nzz.ᜁ();
        nzz.ᜁ();
    }

    private void WriteSimpleField(WelriTec.Fields.Field field)
    {
        nzz.ᜃ(ColumnCollection.b("", 12), odc[ColumnCollection.b("", 12)]);
        string text;
        // The field code is used when non-empty; otherwise the text is derived from the field type
        // by spr᳟.ᜀ.
        if (!string.IsNullOrEmpty(field.Code))
        {
            text = field.Code;
        }
        else
        {
            text = spr᳟.ᜀ(field.Type);
        }
        nzz.ᜁ(ColumnCollection.b("", 12), odc[ColumnCollection.b("", 12)], text);
        nzz.ᜃ(ColumnCollection.b("", 12), odc[ColumnCollection.b("", 12)]);
        // The result text is expected two siblings after the field; if that item is not a
        // TextRange, no result text or format is emitted.
        TextRange textRange = field.NextSibling.NextSibling as TextRange;
        if (textRange != null)
        {
            ᜊ(textRange.CharacterFormat);
            ᜁ(textRange.Text, textRange.CharacterFormat.IsDeleteRevision);
        }
        nzz.ᜁ();
        nzz.ᜁ();
    }
}
