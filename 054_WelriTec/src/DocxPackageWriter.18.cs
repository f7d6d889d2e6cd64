/*
 * Writes fields through the shared writer, using the tagNames lookup, the isDirty flag and the
 * header/footer tables. WriteField3 parses a field's argument as an image source, writes the field
 * code, then finds or loads a picture and writes its size and ids. LoadImageFromSource fetches
 * that image from a file or a URL, and GetOrAddFieldId records the source under a new id.
 * MarkFieldItemsSkipped uses GetNextItem to walk forward across paragraphs, flagging a separator,
 * picture and end mark. The other writers emit code and value runs, and CloseFieldGroup runs after
 * the code part in WriteField3 and WriteFieldValue.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Parses the argument text: for `X "a.png" rest` the quote split gives ["X ", "a.png", "
    /// rest"], so the source is "a.png" and the remainder is " rest". Without quotes, `X a.png b c`
    /// splits on spaces, giving source "a.png" and remainder "bc" with the spaces dropped. When
    /// pg() is true, parsing is skipped and only A_0.Code is written. If there is no source, the
    /// method returns before writing anything. If the remainder contains key, isDirty is cleared.
    /// The field is not restored here, so later calls also see it cleared. If no picture exists in
    /// the range and none can be loaded, the method returns after the code part and
    /// CloseFieldGroup, so no picture part is written. The picture style holds width and height
    /// between keys: for 100 by 50 it is key+"100"+key+"50"+key. When isDirty is set, the resolved
    /// picture source is written before the id; otherwise only the id is written.
    /// </summary>
    private void WriteField3(Field A_0)
    {
        string key = "4";
        bool bool_2 = false;
        DocPicture docPicture_1 = null;
        string text_1 = null;
        Image image_0 = null;
        string text = null;
        string text_8 = A_0.ph().Trim();
        string[] source = text_8.Split("\"".ToCharArray());
        string text_9 = string.Empty;
        string text_10 = string.Empty;
        bool flag = A_0.pg();
        if (!flag)
        {
            if (source.Length > 1)
            {
                text_10 = source[1];
            }
            else
            {
                source = text_8.Split(" ".ToCharArray());
                text_10 = source.Length > 1 ? source[1] : string.Empty;
            }
            for (int i = 2; i < source.Length; i++)
            {
                text_9 += source[i];
            }
            if (string.IsNullOrEmpty(text_10))
            {
                return;
            }
        }
        if (text_9.Contains(key))
        {
            isDirty = false;
        }
        WriteEmptyField();
        writer.aezt(key, tagNames[key]);
        WriteRunProperties(A_0.CharacterFormat);
        writer.aezt(key, tagNames[key]);
        writer.aezq(key, key, key, key);
        if (flag)
        {
            writer.aezt(A_0.Code);
            writer.aezq();
            writer.aezq();
            return;
        }
        writer.aezt(key + text_10 + key + text_9);
        writer.aezq();
        writer.aezq();
        CloseFieldGroup();
        CurrentObject = A_0.End;
        IEnumerator enumerator = A_0.Range.GetEnumerator();
        using (enumerator as IDisposable)
        {
            while (enumerator.MoveNext())
            {
                DocumentObject documentObject_1 = (DocumentObject)enumerator.Current;
                if (documentObject_1 is DocPicture)
                {
                    docPicture_1 = documentObject_1 as DocPicture;
                    docPicture_1.apb(A_0.Owner);
                    bool_2 = true;
                    break;
                }
            }
        }
        if (!bool_2)
        {
            image_0 = LoadImageFromSource(text_10);
            if (image_0 == null)
            {
                return;
            }
            docPicture_1 = new DocPicture(A_0.Document);
            docPicture_1.LoadImage(image_0);
            docPicture_1.apb(A_0.Owner);
        }
        if (isDirty)
        {
            text_1 = ResolvePictureSource(docPicture_1, false, null);
        }
        text = GetOrAddFieldId(text_10, A_0);
        string style = key + docPicture_1.Width.ToString() + key + docPicture_1.Height.ToString() + key;
        style = style.Replace(key, key);
        writer.aezt(key, tagNames[key]);
        writer.aezt(key, tagNames[key]);
        writer.aezt(key, tagNames[key]);
        writer.aezr(key, style);
        writer.aezt(key, tagNames[key]);
        if (isDirty)
        {
            writer.aezp(key, tagNames[key], text_1);
            writer.aezp(key, tagNames[key], text);
        }
        else
        {
            writer.aezp(key, tagNames[key], text);
        }
        writer.aezq();
        writer.aezq();
        writer.aezq();
        writer.aezq();
    }

    /// <summary>
    /// Returns null when the string is not a well-formed URI and no such file exists. A well-formed
    /// string is fetched by a web request with a 5000 ms timeout. The whole response is copied into
    /// memory and decoded with Image.FromStream. Any exception is swallowed and null is returned.
    /// The memory stream is left open because Image.FromStream needs its stream for the life of the
    /// image.
    /// </summary>
    public Image LoadImageFromSource(string A_0)
    {
        Image image_0 = null;
        if (!System.Uri.IsWellFormedUriString(A_0, System.UriKind.RelativeOrAbsolute))
        {
            if (File.Exists(A_0))
            {
                return Image.FromFile(A_0);
            }
        }
        else
        {
            try
            {
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(A_0);
                httpWebRequest.Timeout = 5000;
                httpWebRequest.AllowWriteStreamBuffering = true;
                System.Net.WebResponse response = httpWebRequest.GetResponse();
                System.IO.Stream responseStream = response.GetResponseStream();
                MemoryStream buffer = new MemoryStream();
                responseStream.CopyTo(buffer);
                image_0 = System.Drawing.Image.FromStream(buffer);
                response.Close();
            }
            catch (Exception)
            {
            }
        }
        return image_0;
    }

    /// <summary>
    /// Marks items only when the field is directly followed by a FieldSeparator, then a DocPicture
    /// appears later, then a FieldEnd appears after that picture. If any of the three is missing,
    /// nothing is flagged. Only those three items get SkipDocxItem; the items between them are left
    /// unchanged.
    /// </summary>
    private void MarkFieldItemsSkipped(Field A_0)
    {
        ParagraphBase paragraphBase_ = GetNextItem(A_0);
        ParagraphBase paragraphBase_2 = null;
        ParagraphBase paragraphBase_3 = null;
        if (paragraphBase_ == null || !(paragraphBase_ is FieldMark) || (paragraphBase_ as FieldMark).Type != FieldMarkType.FieldSeparator)
        {
            return;
        }
        paragraphBase_3 = GetNextItem(paragraphBase_);
        while (paragraphBase_3 != null && !(paragraphBase_3 is DocPicture))
        {
            paragraphBase_3 = GetNextItem(paragraphBase_3);
        }
        if (paragraphBase_3 == null)
        {
            return;
        }
        paragraphBase_2 = GetNextItem(paragraphBase_3);
        while (paragraphBase_2 != null && !(paragraphBase_2 is FieldMark && (paragraphBase_2 as FieldMark).Type == FieldMarkType.FieldEnd))
        {
            paragraphBase_2 = GetNextItem(paragraphBase_2);
        }
        if (paragraphBase_2 == null)
        {
            return;
        }
        paragraphBase_.SkipDocxItem = true;
        paragraphBase_3.SkipDocxItem = true;
        paragraphBase_2.SkipDocxItem = true;
    }

    /// <summary>
    /// Prefixes the source, takes a new id from knn() and returns it. In the body, the pair goes
    /// into kmn(). In a header or footer, the owning section key is found by reference in
    /// headerFooters; if several match, the last one wins. The pair is then added to that key's
    /// dictionary, or a new dictionary is created for it. Dictionary.Add throws if the id is
    /// already present.
    /// </summary>
    private string GetOrAddFieldId(string A_0, Field A_1)
    {
        A_0 = "0" + A_0;
        string text2 = knn();
        HeaderFooter headerFooter_ = A_1.OwnerParagraph.apc();
        if (headerFooter_ == null)
        {
            kmn().Add(text2, A_0);
            return text2;
        }
        string text = string.Empty;
        using (Dictionary<HeaderFooterType, Dictionary<string, HeaderFooter>>.KeyCollection.Enumerator enumerator = headerFooters.Keys.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                HeaderFooterType current = enumerator.Current;
                Dictionary<string, HeaderFooter> dictionary = headerFooters[current];
                using (Dictionary<string, HeaderFooter>.KeyCollection.Enumerator enumerator2 = dictionary.Keys.GetEnumerator())
                {
                    while (enumerator2.MoveNext())
                    {
                        string current2 = enumerator2.Current;
                        if (object.ReferenceEquals(dictionary[current2], headerFooter_))
                        {
                            text = current2;
                        }
                    }
                }
            }
        }
        if (kml().ContainsKey(text))
        {
            fieldValues[text].Add(text2, A_0);
        }
        else
        {
            Dictionary<string, string> dictionary_ = new Dictionary<string, string>();
            dictionary_.Add(text2, A_0);
            kml().Add(text, dictionary_);
        }
        return text2;
    }

    /// <summary>
    /// Returns the next sibling when there is one. Otherwise it scans the owning body from index
    /// aps() onward, skipping empty paragraphs, and returns the first item of the next non-empty
    /// paragraph. It returns null at the first non-paragraph region or at the end of the body.
    /// </summary>
    private ParagraphBase GetNextItem(ParagraphBase A_0)
    {
        if (A_0.NextSibling == null)
        {
            Paragraph ownerParagraph = A_0.OwnerParagraph;
            int num = ownerParagraph.aps();
            while (num < ownerParagraph.OwnerTextBody.Items.Count)
            {
                BodyRegion bodyRegion_ = ownerParagraph.OwnerTextBody.Items[num++];
                if (!(bodyRegion_ is Paragraph))
                {
                    return null;
                }
                if ((bodyRegion_ as Paragraph).Items.Count > 0)
                {
                    return (bodyRegion_ as Paragraph).Items[0];
                }
            }
            return null;
        }
        return A_0.NextSibling as ParagraphBase;
    }

    /// <summary>
    /// Writes the run properties, plus one extra element when the field is locked, then a code run
    /// of the value followed by the formatting string, finishing with aezv.
    /// </summary>
    private void WriteAddressBlockField(Field A_0)
    {
        string text = "0";
        string text2 = text;
        writer.aezt(text, tagNames[text]);
        WriteRunProperties(A_0.CharacterFormat);
        writer.aezt(text, tagNames[text]);
        writer.aezp(text, tagNames[text], text);
        if (A_0.IsLocked)
        {
            writer.aezq(text, text, tagNames[text], text);
        }
        writer.aezq();
        writer.aezq();
        writer.aezt(text, tagNames[text]);
        writer.aezt(text, tagNames[text]);
        writer.aezq(text, text, text, text);
        writer.aezt(text2 + A_0.Value + A_0.FormattingString);
        writer.aezv(text);
        writer.aezq();
        writer.aezq();
    }

    /// <summary>
    /// Uses the field's own code, or the name given by FieldCodeNames.vkw for its type when the
    /// code is empty. The text and formatting come from the item two siblings after the field, and
    /// only when that item is a TextRange.
    /// </summary>
    private void WriteFieldCode(Field A_0)
    {
        string text = "8";
        writer.aezt(text, tagNames[text]);
        string s2;
        if (!string.IsNullOrEmpty(A_0.Code))
        {
            s2 = A_0.Code;
        }
        else
        {
            s2 = FieldCodeNames.vkw(A_0.Type);
        }
        writer.aezp(text, tagNames[text], s2);
        writer.aezt(text, tagNames[text]);
        TextRange textRange = A_0.NextSibling.NextSibling as TextRange;
        if (textRange != null)
        {
            WriteRunProperties(textRange.CharacterFormat);
            WriteTextWithBreaks(textRange.Text, textRange.CharacterFormat.IsDeleteRevision);
        }
        writer.aezq();
        writer.aezq();
    }

    /// <summary>
    /// Writes the code run, then CloseFieldGroup, then a run holding the field's displayed Text,
    /// and ends with WriteEmptyBookmark; the result run must follow CloseFieldGroup.
    /// </summary>
    private void WriteFieldValue(Field A_0)
    {
        string result = "18";
        writer.aezt(result, tagNames[result]);
        WriteRunProperties(A_0.CharacterFormat);
        writer.aezt(result, tagNames[result]);
        writer.aezp(result, tagNames[result], result);
        if (A_0.IsLocked)
        {
            writer.aezq(result, result, tagNames[result], result);
        }
        writer.aezq();
        writer.aezq();
        writer.aezt(result, tagNames[result]);
        writer.aezt(result, tagNames[result]);
        writer.aezq(result, result, result, result);
        writer.aezt(result + A_0.Value + A_0.FormattingString);
        writer.aezq();
        writer.aezq();
        CloseFieldGroup();
        writer.aezt(result, tagNames[result]);
        writer.aezt(result, tagNames[result]);
        writer.aezp(result, result, result);
        writer.aezt(A_0.Text);
        writer.aezq();
        writer.aezq();
        WriteEmptyBookmark();
    }

    private void CloseFieldGroup()
    {
        string result = "16";
        writer.aezt(result, tagNames[result]);
        writer.aezt(result, tagNames[result]);
        writer.aezp(result, tagNames[result], result);
        writer.aezq();
        writer.aezq();
    }
}
