/*
 * Writes comments and resolves character colors for the RTF output. WriteComment picks a numeric
 * identifier and, when requested, writes start and end marks around the comment's paragraphs
 * through WriteCommentRange. It then assembles the initials, author and identifier groups in a
 * TextBuilder and writes that text, the comment body and a closing piece, in that order, to the
 * header builder. ResolveColorValue takes the current format's color or falls back to the previous
 * format's color. It sends known named colors through LookupColorName, which swaps table matches
 * for fixed RGB values before formatting the reference. WriteBookmarkEnd appends to the
 * even-header builder depending on the footnote and endnote flags.
 */
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using System;
using System.Collections.Generic;
using System.Drawing;
using SD = WelriTec;

internal partial class RtfDocumentWriter : DocumentWriterBase
{
    /// <summary>
    /// Shared by all instances and null until the first LookupColorName call with a named color,
    /// which fills it with 13 entries that map a name to a switch index from 0 to 12.
    /// </summary>
    private static Dictionary<string, int> s_dicColorNames;

    #region Methods
    /// <summary>
    /// Writes the comment with its initials, author and identifier.
    /// </summary>
    /// <param name="comment">The comment.</param>
    private void WriteComment(Comment comment)
    {
        TextBuilder builder = new TextBuilder();
        string strId = null;

        // The identifier comes first from the id map, keyed by the comment's TagBkmk, and only
        // when the map field is set.
        if (idMap != null && IdMap().ContainsKey(comment.Format.TagBkmk))
        {
            int numberToWrite = IdMap()[comment.Format.TagBkmk];
            strId = numberToWrite.ToString();
        }

        // With no mapped id, a comment that has items takes the next field index instead; an empty
        // comment with no mapped id keeps a null id, and the id group further down is then
        // skipped.
        if (strId == null && comment.Items.Count != 0)
        {
            int fieldIndex = NextFieldIndex();
            strId = fieldIndex.ToString();
        }

        // The range marks and the comment's paragraphs go to the header builder before any of this
        // builder's text is appended there.
        if (comment.AppendItems)
            WriteCommentRange(comment, int.Parse(strId));

        builder.Append(SD::BookmarkStart.b("", 12));

        // The initials group, including the character style, is added only when initials are
        // present; the author group below follows the same rule.
        if (!string.IsNullOrEmpty(comment.Format.Initial))
        {
            builder.Append(BuildCharacterStyle(comment.ParaItemCharFormat));
            builder.Append(string.Concat(SD::BookmarkStart.b("", 12), Separator, SD::BookmarkStart.b("", 12), Separator, SD::BookmarkStart.b("", 12)));
            builder.Append(comment.Format.Initial);
            builder.Append(SD::BookmarkStart.b("", 12));
        }

        if (!string.IsNullOrEmpty(comment.Format.Author))
        {
            builder.Append(string.Concat(SD::BookmarkStart.b("", 12), Separator, SD::BookmarkStart.b("", 12), Separator, SD::BookmarkStart.b("", 12)));
            builder.Append(comment.Format.Author);
            builder.Append(SD::BookmarkStart.b("", 12));
        }

        builder.Append(Separator + SD::BookmarkStart.b("", 12));
        builder.Append(string.Concat(SD::BookmarkStart.b("", 12), Separator, SD::BookmarkStart.b("", 12), Separator, SD::BookmarkStart.b("", 12)));

        if (strId != null)
        {
            builder.Append(string.Concat(SD::BookmarkStart.b("", 12), Separator, SD::BookmarkStart.b("", 12), Separator, SD::BookmarkStart.b("", 12)));
            builder.Append(strId);
            builder.Append(SD::BookmarkStart.b("", 12));
        }

        // The order matters: the assembled header text goes first, then the comment body, and then
        // the closing piece, so the body sits between them in the same header builder.
        HeaderBuilder().Append(builder.ToString());
        WriteBody(comment.Body.Items);
        HeaderBuilder().Append(SD::BookmarkStart.b("", 12));
    }

    private void WriteCommentRange(Comment comment, int commentId)
    {
        // Both marks share commentId, which ties the start to its matching end.
        CommentMark start = new CommentMark(
            comment.Document, commentId, CommentMarkType.CommentStart);
        CommentMark end = new CommentMark(
            comment.Document, commentId, CommentMarkType.CommentEnd);

        HeaderBuilder().Append(WriteComment(start));

        foreach (ParagraphBase par in comment.Items)
            WriteParagraphObject(par);

        HeaderBuilder().Append(WriteComment(end));
    }

    private String ResolveColorValue(CharacterFormat charFormat, Color color, CharacterFormat preCharFormat, Color preColor, int key, string prefix)
    {
        // The current format wins only if it has a value for the key and a non-empty color.
        // Otherwise the previous format is used under the same two checks, and an empty string
        // means neither qualified.
        if (charFormat.HasValue(key) && !color.IsEmpty)
        {
            // Known named colors go through the name table. Any other color is formatted as it is.
            if (color.IsNamedColor && color.IsKnownColor)
                return LookupColorName(color, prefix);
            return FormatColorReference(color, prefix);
        }

        if (preCharFormat == null || !preCharFormat.HasValue(key) || preColor.IsEmpty)
            return string.Empty;

        if (preColor.IsNamedColor && preColor.IsKnownColor)
            return LookupColorName(preColor, prefix);
        return FormatColorReference(preColor, prefix);
    }

    private String LookupColorName(Color color, string prefix)
    {
        Color newColor = default(Color);
        string sColor = color.Name;
        int index;

        if (sColor != null)
        {
            // The table is built only once; later calls reuse the static instance.
            if (s_dicColorNames == null)
            {
                Dictionary<string, int> names = new Dictionary<string, int>(13);
                names.Add(SD::BookmarkStart.b("", 3), 0);
                names.Add(SD::BookmarkStart.b("", 3), 1);
                names.Add(SD::BookmarkStart.b("", 3), 2);
                names.Add(SD::BookmarkStart.b("", 3), 3);
                names.Add(SD::BookmarkStart.b("", 3), 4);
                names.Add(SD::BookmarkStart.b("", 3), 5);
                names.Add(SD::BookmarkStart.b("", 3), 6);
                names.Add(SD::BookmarkStart.b("", 3), 7);
                names.Add(SD::BookmarkStart.b("", 3), 8);
                names.Add(SD::BookmarkStart.b("", 3), 9);
                names.Add(SD::BookmarkStart.b("", 3), 10);
                names.Add(SD::BookmarkStart.b("", 3), 11);
                names.Add(SD::BookmarkStart.b("", 3), 12);
                s_dicColorNames = names;
            }

            // A name not in the table leaves newColor at default(Color), whose IsEmpty is true.
            if (s_dicColorNames.TryGetValue(sColor, out index))
            {
                switch (index)
                {
                    case 0:
                        newColor = Color.FromArgb(255, 0, 0);
                        break;
                    case 1:
                        newColor = Color.FromArgb(0, 255, 0);
                        break;
                    case 2:
                        newColor = Color.FromArgb(128, 128, 0);
                        break;
                    case 3:
                        newColor = Color.FromArgb(0, 0, 128);
                        break;
                    case 4:
                        newColor = Color.FromArgb(255, 0, 255);
                        break;
                    case 5:
                        newColor = Color.FromArgb(0, 255, 255);
                        break;
                    case 6:
                        newColor = Color.FromArgb(255, 0, 0);
                        break;
                    case 7:
                        newColor = Color.FromArgb(0, 128, 0);
                        break;
                    case 8:
                        newColor = Color.FromArgb(255, 255, 0);
                        break;
                    case 9:
                        newColor = Color.FromArgb(0, 0, 255);
                        break;
                    case 10:
                        newColor = Color.FromArgb(128, 0, 128);
                        break;
                    case 11:
                        newColor = Color.FromArgb(0, 128, 128);
                        break;
                    case 12:
                        newColor = Color.FromArgb(128, 100, 0);
                        break;
                }
            }
        }

        // With no table match, the caller's color is formatted unchanged. A match always yields a
        // non-empty FromArgb color, which replaces it.
        if (newColor.IsEmpty)
            return FormatColorReference(color, prefix);
        return FormatColorReference(newColor, prefix);
    }

    private void WriteBookmarkEnd()
    {
        // The branch tests footnotesStarted together with endnotesStarted first, then
        // endnotesStarted alone, and takes the last branch in every other case.
        if (footnotesStarted && endnotesStarted)
            EvenHeaderBuilder().Append(Separator + SD::BookmarkStart.b("", 15));
        else if (endnotesStarted)
            EvenHeaderBuilder().Append(Separator + SD::BookmarkStart.b("", 15));
        else
            EvenHeaderBuilder().Append(Separator + SD::BookmarkStart.b("", 15));
    }
    #endregion Methods
}
