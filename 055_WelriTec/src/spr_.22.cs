/*
 * Writes pictures, bookmarks, breaks and comments through the writer held in nzz, using element
 * names looked up in odc. Bookmark starts get fresh ids that obd maps by name so the matching ends
 * can find them; obf marks column-range bookmarks and obe collects their ends for later. Each
 * comment is given an id and stored in odv(). ᜣ later replaces nzz with a writer over a new memory
 * stream, writes every stored comment into it and passes the stream to nzx.ᜁ.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Interface;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class sprᬶ : IDisposable
{
    /// <summary>
    /// Writes the image reference from the DocPicture overload, then the size style, then the
    /// border settings only when the picture has a border, and finally the image and title values;
    /// the two closing nzz.ᜁ() calls at the end pair with the nzz.ᜃ calls before the size and
    /// before the image.
    /// </summary>
    private void ᜁ(qo picture)
    {
        string image = string.Empty;
        image = ᜀ((DocPicture)picture, false, null);
        nzz.ᜃ("", odc[""]);
        nzz.ᜂ("", "");
        string size = ᜀ(picture);
        nzz.ᜂ("", size);
        // Only the left border is read, so its colour, width and style stand for the whole border
        // here.
        if (!picture.Borders.NoBorder)
        {
            nzz.ᜂ("", "");
            if (picture.Borders.Left.BorderType != BorderStyle.None)
            {
                Color color = picture.Borders.Left.Color;
                // Empty and black colours are skipped; ColorTranslator.ToHtml gives a name for
                // known colours (Red gives "Red") or a #RRGGBB hex string otherwise.
                if (!color.IsEmpty && picture.Borders.Left.Color != Color.Black)
                {
                    string htmlColor = ColorTranslator.ToHtml(picture.Borders.Left.Color);
                    nzz.ᜂ("", htmlColor);
                }
            }
            // A width of zero or less is left out rather than written as 0.
            if (picture.Borders.Left.BorderType != BorderStyle.None && picture.Borders.Left.LineWidth > 0f)
            {
                nzz.ᜂ("", picture.Borders.Left.LineWidth.ToString() + "");
            }
            // A Single style needs no extra element; any other style except None gets one, with
            // its text from ᜀ(BorderStyle, bool).
            if (picture.Borders.Left.BorderType != BorderStyle.None && picture.Borders.Left.BorderType != BorderStyle.Single)
            {
                nzz.ᜃ("", odc[""]);
                nzz.ᜂ("", ᜀ(picture.Borders.Left.BorderType, true));
                nzz.ᜁ();
            }
        }
        nzz.ᜃ("", odc[""]);
        if (image != null)
        {
            nzz.ᜁ("", odc[""], image);
        }
        if (picture.Title != null)
        {
            nzz.ᜁ("", odc[""], picture.Title);
        }
        nzz.ᜁ();
        nzz.ᜁ();
    }

    /// <summary>
    /// Math.Round uses banker's rounding, so 12.6 gives 13 but 2.5 gives 2 and 3.5 gives 4.
    /// </summary>
    private string ᜀ(qo picture)
    {
        StringBuilder style = new StringBuilder();
        style.Append("");
        // A zero offset is left out, but width and height below are always written, even when
        // zero.
        if (picture.ᜄ() != 0f)
        {
            style.Append("");
            int left = (int)Math.Round(picture.ᜄ());
            style.Append(left.ToString() + "");
        }
        if (picture.ᜇ() != 0f)
        {
            style.Append("");
            int top = (int)Math.Round(picture.ᜇ());
            style.Append(top.ToString() + "");
        }
        style.Append("");
        int width = (int)Math.Round(picture.ᜂ());
        style.Append(width);
        style.Append("");
        int height = (int)Math.Round(picture.ᜃ());
        style.Append(height);
        style.Append("");
        return style.ToString();
    }

    /// <summary>
    /// An end whose name never had a start is ignored. A cell-group end for a column-range id goes
    /// into obe instead of being written now.
    /// </summary>
    internal void ᜀ(BookmarkEnd bookmarkEnd)
    {
        if (!obd.ContainsKey(bookmarkEnd.Name))
        {
            return;
        }
        int id = obd[bookmarkEnd.Name];
        if (bookmarkEnd.IsCellGroupBkmk && obf.Contains(id))
        {
            obe.Add(id);
            return;
        }
        ᜂ(id);
    }

    private void ᜂ(int id)
    {
        nzz.ᜂ("", "", odc[""]);
        nzz.ᜀ("", "", odc[""], id.ToString());
        nzz.ᜁ();
    }

    /// <summary>
    /// ᜃ() supplies a new id each time. A repeated name overwrites its obd entry, so a later end
    /// uses the newest id.
    /// </summary>
    internal void ᜀ(BookmarkStart bookmarkStart)
    {
        string name = bookmarkStart.Name;
        int id = ᜃ();
        if (obd.ContainsKey(name))
        {
            obd[name] = id;
        }
        else
        {
            obd.Add(name, id);
        }
        // For example, ColumnFirst 0 and ColumnLast 2 put the id in obf and write both columns,
        // while ColumnFirst -1 skips obf and writes only the last column.
        if (bookmarkStart.ColumnFirst >= 0 && bookmarkStart.ColumnLast >= 0)
        {
            obf.Add(id);
        }
        nzz.ᜂ("", "", odc[""]);
        if (bookmarkStart.ColumnFirst >= 0)
        {
            nzz.ᜀ("", "", odc[""], bookmarkStart.ColumnFirst.ToString());
        }
        if (bookmarkStart.ColumnLast >= 0)
        {
            nzz.ᜀ("", "", odc[""], bookmarkStart.ColumnLast.ToString());
        }
        nzz.ᜀ("", "", odc[""], id.ToString());
        nzz.ᜀ("", "", odc[""], name);
        nzz.ᜁ();
    }

    private void ᜀ(BreakType breakType)
    {
        ᜀ(null, breakType, LineBreakClear.None);
    }

    /// <summary>
    /// Character format is written only for a line break that has a text range. Column break is
    /// checked first, then page break, so a page break with clear Left ignores the clear value.
    /// </summary>
    private void ᜀ(TextRange textRange, BreakType breakType, LineBreakClear clearType)
    {
        nzz.ᜃ("", odc[""]);
        if (textRange != null && breakType == BreakType.LineBreak)
        {
            ᜊ(textRange.CharacterFormat);
        }
        nzz.ᜃ("", odc[""]);
        if (breakType == BreakType.ColumnBreak)
        {
            nzz.ᜁ("", odc[""], "");
        }
        else if (breakType == BreakType.PageBreak)
        {
            nzz.ᜁ("", odc[""], "");
        }
        else if (clearType != LineBreakClear.None)
        {
            nzz.ᜁ("", odc[""], ᜀ(clearType));
        }
        nzz.ᜁ();
        nzz.ᜁ();
    }

    /// <summary>
    /// A CR break writes the same two nested calls with no break type or clear value.
    /// </summary>
    private void ᜀ(Break breakItem)
    {
        if (!breakItem.IsCrBreak)
        {
            ᜀ(breakItem.TextRange, breakItem.BreakType, breakItem.ClearType);
            return;
        }
        nzz.ᜃ("", odc[""]);
        nzz.ᜃ("", odc[""]);
        nzz.ᜁ();
        nzz.ᜁ();
    }

    /// <summary>
    /// Clears PageBreakAfter and moves the break into an explicit page break. If the next sibling
    /// is a paragraph, the break goes at its front; otherwise a new paragraph holding the break is
    /// placed at index + 1. An unowned paragraph returns before the flag is cleared.
    /// </summary>
    private void ᜁ(Paragraph paragraph)
    {
        if (paragraph.Owner == null)
        {
            return;
        }
        paragraph.Format.PageBreakAfter = false;
        if (paragraph.NextSibling is Paragraph)
        {
            Paragraph nextParagraph = paragraph.NextSibling as Paragraph;
            nextParagraph.Items.Insert(0, new Break(paragraph.Document, BreakType.PageBreak));
            return;
        }
        int index = paragraph.beh();
        Paragraph breakParagraph = new Paragraph(paragraph.Document);
        breakParagraph.AppendBreak(BreakType.PageBreak);
        breakParagraph.AppendText("");
        ICompositeObject compositeObject = paragraph.Owner as ICompositeObject;
        // When the paragraph is the last child, index + 1 equals Count, so the new paragraph is
        // appended.
        if (compositeObject.ChildObjects.Count == index + 1)
        {
            compositeObject.ChildObjects.Add(breakParagraph);
        }
        else
        {
            compositeObject.ChildObjects.Insert(index + 1, breakParagraph);
        }
    }

    /// <summary>
    /// The id comes from obs when it has this CommentId; otherwise ᜅ() supplies a new number. The
    /// comment is stored in odv() under that text, which ᜣ later walks.
    /// </summary>
    private void ᜀ(Comment comment)
    {
        string text = null;
        if (obs != null && obs.ContainsKey(comment.Format.CommentId))
        {
            text = obs[comment.Format.CommentId];
        }
        else
        {
            int num = ᜅ();
            text = num.ToString();
        }
        odv().Add(text, comment);
        oas = true;
        if (comment.AppendItems)
        {
            ᜀ(comment, text);
        }
        nzz.ᜃ("", odc[""]);
        nzz.ᜃ("", odc[""]);
        nzz.ᜁ("", odc[""], text);
        nzz.ᜁ();
        nzz.ᜁ();
    }

    /// <summary>
    /// With a BodyPart, the body items are written between the ᜇ and ᜆ markers and the owner
    /// paragraph's format is written after them. Otherwise only Items are written, and an empty
    /// Items list writes no markers at all.
    /// </summary>
    private void ᜀ(Comment comment, string commentId)
    {
        if (comment.BodyPart != null)
        {
            nzz.ᜁ();
            ᜇ(commentId);
            ᜀ(comment.BodyPart.BodyItems, false);
            ᜆ(commentId);
            nzz.ᜃ("", odc[""]);
            nzz.ᜃ("", odc[""]);
            ᜀ(comment.OwnerParagraph.Format, comment.OwnerParagraph);
            nzz.ᜁ();
            return;
        }
        if (comment.Items.Count <= 0)
        {
            return;
        }
        ᜇ(commentId);
        ᜀ(comment.Items);
        ᜆ(commentId);
    }

    /// <summary>
    /// Written before the comment content in ᜀ(Comment, string); ᜆ is written after it.
    /// </summary>
    private void ᜇ(string commentId)
    {
        nzz.ᜃ("", odc[""]);
        nzz.ᜁ("", odc[""], commentId);
        nzz.ᜁ();
    }

    private void ᜆ(string commentId)
    {
        nzz.ᜃ("", odc[""]);
        nzz.ᜁ("", odc[""], commentId);
        nzz.ᜁ();
    }

    /// <summary>
    /// Reassigns nzz, so any later write through nzz goes to this new memory stream. odj is true
    /// only while writing when nzy.bmr() is 15 or higher. odk holds each comment while ᜁ(comment,
    /// id) writes it, and both are reset after the loop.
    /// </summary>
    private void ᜣ()
    {
        odc = nzy.DocxNameSpace.ᜃ()[""];
        MemoryStream memoryStream = new MemoryStream();
        nzz = ᜂ(memoryStream);
        nzz.ᜂ("", "", odc[""]);
        nzz.ᜀ("", "", null, odc[""]);
        nzz.ᜀ("", "", null, odc[""]);
        nzz.ᜀ("", "", null, odc[""]);
        nzz.ᜀ("", "", null, odc[""]);
        nzz.ᜀ("", "", null, odc[""]);
        nzz.ᜀ("", "", null, odc[""]);
        nzz.ᜀ("", "", null, odc[""]);
        nzz.ᜀ("", "", null, odc[""]);
        nzz.ᜀ("", "", null, odc[""]);
        nzz.ᜀ("", "", null, odc[""]);
        nzz.ᜀ("", "", null, odc[""]);
        if (nzy.bmr() >= 15)
        {
            nzz.ᜀ("", "", null, odc[""]);
            odj = true;
        }
        // The enumerator is disposed in finally, as a foreach loop would do.
        IEnumerator<string> enumerator = odv().Keys.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                string current = enumerator.Current;
                Comment comment = odv()[current];
                odk = comment;
                ᜁ(comment, current);
            }
        }
        finally
        {
            enumerator.Dispose();
        }
        odj = false;
        odk = null;
        nzz.ᜁ();
        nzz.ᜅ();
        nzx.ᜁ("", memoryStream, false, FileAttributes.Archive);
    }
}
