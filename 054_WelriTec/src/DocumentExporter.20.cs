/*
 * Writes the field markup for include-picture fields, merge fields, locked fields and plain field
 * codes, plus the two small marker blocks, WriteParagraphEnd and WriteSeparator, that go between a
 * field's parts. WriteIncludePicture parses a file path from the field code and writes the field's
 * opening markup. It then takes the first DocPicture inside the field's range, or loads one
 * through LoadImageFromSource, and writes a picture element sized from that picture and tied to an
 * id from RegisterBookmark. RegisterBookmark files that id either in Aliases() or in a dictionary
 * for the header/footer that holds the field. MarkFieldParagraphs uses GetNextParagraphItem to
 * walk forward across paragraphs and flag a field's start mark, picture and end mark with
 * SkipDocxItem. Every method writes through the shared writer, and on every path it makes as many
 * writer.ᜃ calls as parameterless writer.ᜁ() calls, so adding one of these calls needs its
 * counterpart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Collections;
using System.Net;
using System.Drawing;
using WelriTec.Interface;
using WelriTec;
using System.IO;

internal partial class DocumentExporter : IDisposable
{
    /// <summary>
    /// The field either has a path parsed from its code text or, when ᜣ() is true, has its Code
    /// written as it stands; the switch text left after the path is kept in name.
    /// </summary>
    void WriteIncludePicture(Field A_0)
    {
        string code = A_0.ᜦ().Trim();
        // The quoted form puts the path in the second piece: splitting X "a.png" \d on quotes
        // gives ["X ", "a.png", " \d"], so file is a.png.
        string[] texts = code.Split(new char[] { '"' });
        string name = string.Empty;
        string _;
        bool hyper = A_0.ᜣ();
        string file = string.Empty;
        if (!hyper)
        {
            if (texts.Length > 1)
            {
                file = texts[1];
            }
            else
            {
                // The unquoted form takes the second space-separated word, so the code must hold
                // at least two words or texts[1] is out of range.
                texts = code.Split(new char[] { ' ' });
                file = texts[1];
            }
            // The leftover pieces are joined with no separator: the quoted example gives " \d",
            // while X a.png \d split on spaces gives "\d", because the spaces are lost.
            for (int i = 2; i < texts.Length; i++)
                name += texts[i];
            // An empty path, as in X "", ends the method before anything is written.
            if (string.IsNullOrEmpty(file))
                return;
        }
        // A match here turns EnableTracking off on the exporter itself, so it holds for this
        // picture's href and for whatever is written after it.
        if (name.Contains(BookmarkStart.他(0xfdfd + 7720614)))
            EnableTracking = false;

        WriteNullField();
        writer.ᜃ(WelriTec.BookmarkStart.b("", 12), namespaceMap[WelriTec.BookmarkStart.b("", 12)]);
        WriteCharacterFormat2(A_0.CharacterFormat);
        writer.ᜃ(WelriTec.BookmarkStart.b("", 12), namespaceMap[WelriTec.BookmarkStart.b("", 12)]);
        writer.ᜀ(WelriTec.BookmarkStart.b("", 12), WelriTec.BookmarkStart.b("", 12), WelriTec.BookmarkStart.b("", 12), WelriTec.BookmarkStart.b("", 12));
        // When ᜣ() is true the method ends after the code block, so no picture element or id is
        // written.
        if (hyper)
        {
            writer.ᜂ(A_0.Code);
            writer.ᜁ();
            writer.ᜁ();
            return;
        }
        // The instruction text puts back the path and the switch text with literal pieces around
        // them.
        writer.ᜂ(WelriTec.BookmarkStart.b("", 12) + file + WelriTec.BookmarkStart.b("", 12) + name);
        writer.ᜁ();
        writer.ᜁ();
        WriteParagraphEnd();

        currentObject = A_0.End;
        bool draw = false;
        DocPicture picture = null;
        string href = string.Empty;
        // Only the first DocPicture in the range is used; it is given the field's owner so it is
        // placed like a picture loaded from a file.
        IEnumerator en = A_0.Range.GetEnumerator();
        try
        {
            while (en.MoveNext())
            {
                DocumentObject obj = (DocumentObject)(en.Current);
                if (obj is DocPicture)
                {
                    picture = (obj as DocPicture);
                    ((OwnerHolder)picture).ᜀ(A_0.Owner);
                    draw = true;
                    break;
                }
            }
        }
        finally
        {
            // The enumerator is disposed by hand, as foreach would do, because the loop can leave
            // early through break.
            IDisposable disposable = en as IDisposable;
            if (disposable != null)
                disposable.Dispose();
        }
        if (!draw)
        {
            // If nothing can be loaded, the method returns with the field code already written but
            // with no picture element after it.
            Image image = LoadImageFromSource(file);
            if (image == null)
                return;
            picture = new DocPicture(A_0.Document);
            picture.LoadImage(image);
            ((OwnerHolder)picture).ᜀ(A_0.Owner);
        }
        // The picture key is only worked out while tracking is on, because only that branch below
        // writes href.
        if (EnableTracking)
            href = GetPictureKey(picture, false, null);

        string reference_id = RegisterBookmark(file, A_0);
        // The size string is built from the picture's Width and Height between literal pieces, and
        // then one literal piece is replaced by another.
        _ = WelriTec.BookmarkStart.他(0xfdfd + 7728778) + picture.Width + WelriTec.BookmarkStart.他(0xfdfd + 7729509) + picture.Height + WelriTec.BookmarkStart.他(0xfdfd + 7728931);
        _ = _.Replace(WelriTec.BookmarkStart.他(0xfdfd + 7728778), WelriTec.BookmarkStart.他(0xfdfd + 7729509));
        writer.ᜃ(WelriTec.BookmarkStart.他(0xfdfd + 7727820), namespaceMap[WelriTec.BookmarkStart.他(0xfdfd + 7727820)]);
        writer.ᜃ(WelriTec.BookmarkStart.他(0xfdfd + 7728778), namespaceMap[WelriTec.BookmarkStart.他(0xfdfd + 7728778)]);
        writer.ᜃ(WelriTec.BookmarkStart.他(0xfdfd + 7729509), namespaceMap[WelriTec.BookmarkStart.他(0xfdfd + 7729509)]);
        writer.ᜂ(WelriTec.BookmarkStart.他(0xfdfd + 7727820), _);
        writer.ᜃ(WelriTec.BookmarkStart.他(0xfdfd + 7728931), namespaceMap[WelriTec.BookmarkStart.他(0xfdfd + 7728931)]);
        // With tracking on, two attributes are written, href and then the id; with tracking off,
        // only the id is written.
        if (EnableTracking)
        {
            writer.ᜁ(WelriTec.BookmarkStart.他(0xfdfd + 7727820), namespaceMap[WelriTec.BookmarkStart.他(0xfdfd + 7727820)], href);
            writer.ᜁ(WelriTec.BookmarkStart.他(0xfdfd + 7727820), namespaceMap[WelriTec.BookmarkStart.他(0xfdfd + 7727820)], reference_id);
        }
        else
        {
            writer.ᜁ(WelriTec.BookmarkStart.他(0xfdfd + 7727820), namespaceMap[WelriTec.BookmarkStart.他(0xfdfd + 7727820)], reference_id);
        }
        // These four calls balance the four writer.ᜃ calls above.
        writer.ᜁ();
        writer.ᜁ();
        writer.ᜁ();
        writer.ᜁ();
    }

    /// <summary>
    /// Returns null on failure rather than throwing for the web branch; any string that is a
    /// well-formed relative or absolute URI goes to the web branch, and other strings are tried as
    /// local files.
    /// </summary>
    public Image LoadImageFromSource(string uri)//返回所要下载的图片
    {
        Image result = null;
        if (Uri.IsWellFormedUriString(uri, UriKind.RelativeOrAbsolute))
        {
            try
            {
                HttpWebRequest webreq = (HttpWebRequest)HttpWebRequest.Create(uri);//创建一个HttpWebRequest对象，作用是通过uri下载图片内容
                // The timeout is 5000 ms, so a server that does not answer ends up in the empty
                // catch and null is returned.
                webreq.Timeout = 5000;//设置HttpWebRequest的超时属性为5000毫秒
                webreq.AllowWriteStreamBuffering = true;//对发送数据进行缓冲，提高效率
                WebResponse webres = webreq.GetResponse();//发送请求
                System.IO.Stream imgstream = webres.GetResponseStream();//获得响应内容
                // The whole response is copied into memory because Image.FromStream needs its
                // stream to stay readable for the image's lifetime, and this lets webres be closed
                // while the image keeps using buffer.
                MemoryStream buffer = new MemoryStream();
                imgstream.CopyTo(buffer);
                // The buffer is rewound after the copy so that decoding starts at the first byte.
                buffer.Position = 0;
                result = Image.FromStream(buffer);
                webres.Close();
            }
            catch (Exception)
            {
            }
        }
        else if (System.IO.File.Exists(uri))
            result = Image.FromFile(uri);
        return result;
    }

    /// <summary>
    /// Changes nothing unless it finds, in order, a FieldMark whose Type is the enum's default
    /// value right after the field, then a DocPicture, then a FieldEnd mark; only when all three
    /// are found are all three flagged.
    /// </summary>
    void MarkFieldParagraphs(Field A_0)
    {
        ParagraphBase start = GetNextParagraphItem(A_0);
        ParagraphBase end = null;
        if (start == null || !(start is FieldMark) || (start as FieldMark).Type != default(FieldMarkType))
            return;

        ParagraphBase value = GetNextParagraphItem(start);
        while (value != null && !(value is DocPicture))
            value = GetNextParagraphItem(value);
        if (value == null || !(value is DocPicture))
            return;

        end = GetNextParagraphItem(value);
        while (end != null && !(end is FieldMark && (end as FieldMark).Type == FieldMarkType.FieldEnd))
            end = GetNextParagraphItem(end);
        if (end == null || !(end is FieldMark) || (end as FieldMark).Type != FieldMarkType.FieldEnd)
            return;

        start.SkipDocxItem = true;
        value.SkipDocxItem = true;
        end.SkipDocxItem = true;
    }

    /// <summary>
    /// Makes a new id with NextIdName, pairs it with the link behind a literal prefix, and returns
    /// the id; Dictionary.Add throws if that id is already stored under the same key.
    /// </summary>
    string RegisterBookmark(string link, Field pic_field)
    {
        string _ = BookmarkStart.他(0xfdfd + 7726448) + link;
        string result = NextIdName();
        HeaderFooter paragraph = pic_field.OwnerParagraph.ali();
        if (paragraph == null)
        {
            Aliases().Add(result, _);
        }
        else
        {
            string index = string.Empty;
            // Each header/footer of each type is compared by reference with the field's one; if
            // more than one entry matches, the last key found is kept.
            foreach (HeaderFooterType tmp in headerFooters.Keys)
            {
                Dictionary<string, HeaderFooter> item = headerFooters[tmp];
                foreach (string key in item.Keys)
                {
                    HeaderFooter value = item[key];
                    if (value == paragraph)
                        index = key;
                }
            }
            // The first link for a key creates that key's dictionary, and later links are added to
            // it.
            if (NestedValues().ContainsKey(index))
            {
                nestedNames[index].Add(result, _);
            }
            else
            {
                Dictionary<string, string> _2 = new Dictionary<string, string>();
                _2.Add(result, _);
                NestedValues().Add(index, _2);
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the next sibling, or null if that sibling is not a ParagraphBase. With no sibling,
    /// it scans the owning body from index alv() and returns the first item of the first non-empty
    /// Paragraph. Empty paragraphs are skipped, and the first body item that is not a Paragraph, or
    /// the end of the body, gives null.
    /// </summary>
    ParagraphBase GetNextParagraphItem(ParagraphBase A_0)
    {
        if (A_0.NextSibling != null) return A_0.NextSibling as ParagraphBase;

        Paragraph body_p = A_0.OwnerParagraph;
        int num = body_p.alv();
        BodyRegion item;
        while (num < body_p.OwnerTextBody.Items.Count)
        {
            item = body_p.OwnerTextBody.Items[num];
            num++;
            if (item is Paragraph)
            {
                if ((item as Paragraph).Items.Count > 0)
                {
                    return (item as Paragraph).Items[0] as ParagraphBase;
                }
                continue;
            }
            return null;
        }
        return null;
    }

    /// <summary>
    /// The instruction text is a prefix, then Value, then FormattingString; FieldAddressBlock has
    /// its own prefix, and every other type shares one prefix.
    /// </summary>
    void WriteMergeField(Field A_0)
    {
        string reference = null;
        if (A_0.Type == FieldType.FieldAddressBlock)
            reference = WelriTec.BookmarkStart.他(0xfdfd + 7724979);
        else
            reference = WelriTec.BookmarkStart.他(0xfdfd + 7725388);

        writer.ᜃ(WelriTec.BookmarkStart.他(0xfdfd + 7725367), namespaceMap[WelriTec.BookmarkStart.他(0xfdfd + 7725367)]);
        WriteCharacterFormat2(A_0.CharacterFormat);
        writer.ᜃ(WelriTec.BookmarkStart.他(0xfdfd + 7725370), namespaceMap[WelriTec.BookmarkStart.他(0xfdfd + 7725370)]);
        writer.ᜁ(WelriTec.BookmarkStart.他(0xfdfd + 7725279), namespaceMap[WelriTec.BookmarkStart.他(0xfdfd + 7725279)], WelriTec.BookmarkStart.他(0xfdfd + 7744467));
        // Locked fields get one extra attribute; an unlocked field leaves it out.
        if (A_0.IsLocked)
            writer.ᜀ(WelriTec.BookmarkStart.他(0xfdfd + 7725391), WelriTec.BookmarkStart.他(0xfdfd + 7744475), namespaceMap[WelriTec.BookmarkStart.他(0xfdfd + 7734954)], WelriTec.BookmarkStart.他(0xfdfd + 7725368));
        writer.ᜁ();
        writer.ᜁ();
        writer.ᜃ(WelriTec.BookmarkStart.b("", 4), namespaceMap[WelriTec.BookmarkStart.b("", 4)]);
        writer.ᜃ(WelriTec.BookmarkStart.b("", 4), namespaceMap[WelriTec.BookmarkStart.b("", 4)]);
        writer.ᜀ(WelriTec.BookmarkStart.b("", 4), WelriTec.BookmarkStart.b("", 4), WelriTec.BookmarkStart.b("", 4), WelriTec.BookmarkStart.b("", 4));
        writer.ᜂ(reference + A_0.Value + A_0.FormattingString);
        writer.ᜇ(WelriTec.BookmarkStart.他(0xfdfd + 7753338));
        writer.ᜁ();
        writer.ᜁ();
    }

    /// <summary>
    /// Uses the field's Code as its text, or the text spr᷶.ᜀ gives for its Type when Code is null
    /// or empty.
    /// </summary>
    void WriteFieldCode(Field A_0)
    {
        TextRange result = default(TextRange);

        string reference = null;
        if (string.IsNullOrEmpty(A_0.Code))
        {
            reference = spr᷶.ᜀ(A_0.Type);
        }
        else
        {
            reference = A_0.Code;
        }

        writer.ᜃ(WelriTec.BookmarkStart.他(0xfdfd + 7736525), namespaceMap[WelriTec.BookmarkStart.他(0xfdfd + 7736525)]);

        writer.ᜁ(WelriTec.BookmarkStart.他(0xfdfd + 7720307), namespaceMap[WelriTec.BookmarkStart.他(0xfdfd + 7720851)], reference);
        writer.ᜃ(WelriTec.BookmarkStart.他(0xfdfd + 7720307), namespaceMap[WelriTec.BookmarkStart.他(0xfdfd + 7720851)]);
        // The result text is taken from the item two siblings after the field; A_0.NextSibling
        // must exist, and if the item after it is not a TextRange, only the code block is written.
        result = A_0.NextSibling.NextSibling as TextRange;

        if (result != null)
        {
            WriteCharacterFormat2(result.CharacterFormat);
            WriteText(result.Text, result.CharacterFormat.IsDeleteRevision);
        }
        writer.ᜁ();
        writer.ᜁ();
        return;
    }

    /// <summary>
    /// Writes, in this order: the begin block with the character format and an optional lock
    /// attribute, the instruction text, a paragraph-end block, the field's Text, and then the
    /// separator block.
    /// </summary>
    void WriteLockedField(Field A_0)
    {
        writer.ᜃ(WelriTec.BookmarkStart.他(0xfdfd + 7720307), namespaceMap[WelriTec.BookmarkStart.他(0xfdfd + 7720851)]);
        WriteCharacterFormat2(A_0.CharacterFormat);
        writer.ᜃ(WelriTec.BookmarkStart.他(0xfdfd + 7725370), namespaceMap[WelriTec.BookmarkStart.他(0xfdfd + 7725370)]);
        writer.ᜁ(WelriTec.BookmarkStart.他(0xfdfd + 7725279), namespaceMap[WelriTec.BookmarkStart.他(0xfdfd + 7725279)], WelriTec.BookmarkStart.他(0xfdfd + 7753233));
        if (A_0.IsLocked)
        {
            writer.ᜀ(WelriTec.BookmarkStart.他(0xfdfd + 7725440), WelriTec.BookmarkStart.他(0xfdfd + 7725448), namespaceMap[WelriTec.BookmarkStart.他(0xfdfd + 7720851)], WelriTec.BookmarkStart.他(0xfdfd + 7725297));
        }
        writer.ᜁ();
        writer.ᜁ();
        writer.ᜃ(WelriTec.BookmarkStart.他(0xfdfd + 7725318), namespaceMap[WelriTec.BookmarkStart.他(0xfdfd + 7725318)]);
        writer.ᜃ(WelriTec.BookmarkStart.他(0xfdfd + 7736943), namespaceMap[WelriTec.BookmarkStart.他(0xfdfd + 7736943)]);
        writer.ᜀ(WelriTec.BookmarkStart.他(0xfdfd + 7725318), WelriTec.BookmarkStart.他(0xfdfd + 7725414), WelriTec.BookmarkStart.他(0xfdfd + 7725406), WelriTec.BookmarkStart.他(0xfdfd + 7725388));
        writer.ᜂ(WelriTec.BookmarkStart.b("", 5) + A_0.Value + A_0.FormattingString);
        writer.ᜁ();
        writer.ᜁ();
        // The paragraph-end block sits between the instruction text and the displayed Text.
        WriteParagraphEnd();
        writer.ᜃ(WelriTec.BookmarkStart.b("", 5), namespaceMap[WelriTec.BookmarkStart.b("", 5)]);
        writer.ᜃ(WelriTec.BookmarkStart.b("", 5), namespaceMap[WelriTec.BookmarkStart.b("", 5)]);
        writer.ᜁ(WelriTec.BookmarkStart.b("", 5), WelriTec.BookmarkStart.b("", 5), WelriTec.BookmarkStart.b("", 5));
        writer.ᜂ(A_0.Text);
        writer.ᜁ();
        writer.ᜁ();
        WriteSeparator();
    }

    /// <summary>
    /// WriteParagraphEnd and WriteSeparator share one shape: two nested elements and the same
    /// attribute name and value. They differ only in their element names.
    /// </summary>
    void WriteParagraphEnd()
    {
        writer.ᜃ(WelriTec.BookmarkStart.他(0xfdfd + 7739407), namespaceMap[WelriTec.BookmarkStart.他(0xfdfd + 7739407)]);
        writer.ᜃ(WelriTec.BookmarkStart.他(0xfdfd + 7736943), namespaceMap[WelriTec.BookmarkStart.他(0xfdfd + 7736943)]);
        writer.ᜁ(WelriTec.BookmarkStart.他(0xfdfd + 7725318), namespaceMap[WelriTec.BookmarkStart.他(0xfdfd + 7725318)], WelriTec.BookmarkStart.他(0xfdfd + 7725388));
        writer.ᜁ();
        writer.ᜁ();
    }

    void WriteSeparator()
    {
        writer.ᜃ(WelriTec.BookmarkStart.他(0xfdfd + 7739337), namespaceMap[WelriTec.BookmarkStart.他(0xfdfd + 7739337)]);
        writer.ᜃ(WelriTec.BookmarkStart.他(0xfdfd + 7736433), namespaceMap[WelriTec.BookmarkStart.他(0xfdfd + 7736433)]);
        writer.ᜁ(WelriTec.BookmarkStart.他(0xfdfd + 7725318), namespaceMap[WelriTec.BookmarkStart.他(0xfdfd + 7725318)], WelriTec.BookmarkStart.他(0xfdfd + 7725388));
        writer.ᜁ();
        writer.ᜁ();
    }
}
