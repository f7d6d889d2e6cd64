/*
 * Writes checkbox and drop-down form fields, comments and comment marks as text for the exporter,
 * and turns character-format colors into color classes. The form-field writers push the field onto
 * ObjectStack and return a TextBuffer. That buffer holds fixed pieces joined by separator, with
 * extra pieces chosen by the field's properties. Comment writing shares CounterMap and
 * NextElementId: a start mark allocates an id and records it under its CommentId, and the end mark
 * and WriteComment read it back, so a start mark must be written before its end. Comment output
 * goes to EndnoteBuffer, while CloseOpenFields appends to CommentBuffer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class DocumentTextExporter : LayoutConstants, IDisposable
{
    #region Serialization
    // CheckBoxFormField
    private TextBuffer WriteCheckBox(CheckBoxFormField checkbox)
    {
        int seed = 10;

        // The checkbox stays on ObjectStack when this method returns, because nothing here pops
        // it.
        ObjectStack().Push(checkbox);
        TextBuffer elem = new TextBuffer();
        elem.Append(BookmarkStart.b("", seed) + separator + BookmarkStart.b("", seed));

        // This piece is added only when IsLocked compares equal to true; otherwise the header goes
        // straight on to the next fixed pieces.
        if (checkbox.IsLocked == true)
            elem.Append(separator + BookmarkStart.b("", seed));

        elem.Append(BookmarkStart.b("", seed) + separator + BookmarkStart.b("", seed) + separator + BookmarkStart.b("", seed));
        // The field's character format is written inside the header, ahead of the keyword that
        // GetFieldKeyword returns for the field type.
        elem.Append(WriteCharacterFormat(checkbox.CharacterFormat));
        elem.Append(BookmarkStart.b("", seed));
        elem.Append(GetFieldKeyword(checkbox.Type));
        elem.Append(BookmarkStart.b("", seed));
        elem.Append(BookmarkStart.b("", seed) + separator + BookmarkStart.b("", seed));
        elem.Append(BookmarkStart.b("", seed) + separator + BookmarkStart.b("", seed));
        elem.Append(separator + BookmarkStart.b("", seed));

        // Both branches add separator plus one piece, so the output has one sizing entry whether
        // the size is Auto or not.
        if (checkbox.SizeType == CheckBoxSizeType.Auto)
            elem.Append(separator + BookmarkStart.b("", seed));
        else
            elem.Append(separator + BookmarkStart.b("", seed));

        elem.Append(separator + BookmarkStart.b("", seed));

        if (checkbox.CalculateOnExit == true)
            elem.Append(separator + BookmarkStart.b("", seed));

        // The size is written doubled, so a CheckBoxSize of 10 appends "20" after the piece.
        elem.Append(separator + BookmarkStart.b("", seed) + (checkbox.CheckBoxSize * 2).ToString());

        // The name block is left out when Name is null or empty; otherwise the name goes through
        // EscapeText before it is wrapped.
        if (!string.IsNullOrEmpty(checkbox.Name))
        {
            elem.Append(BookmarkStart.b("", seed) + separator + BookmarkStart.b("", seed));
            elem.Append(EscapeText(checkbox.Name) + BookmarkStart.b("", seed));
        }

        // The checked state always adds exactly one entry, picked by whether Checked compares
        // equal to true.
        if (checkbox.Checked == true)
            elem.Append(separator + BookmarkStart.b("", seed));
        else
            elem.Append(separator + BookmarkStart.b("", seed));

        elem.Append(BookmarkStart.b("", seed));

        return elem;
    }

    // DropDownList
    private TextBuffer WriteDropDown(DropDownFormField dropdown)
    {
        int seed = 1;
        int id = 0;
        int cnt;

        // As with the checkbox, the drop-down stays pushed on ObjectStack after this method
        // returns.
        ObjectStack().Push(dropdown);
        TextBuffer elem = new TextBuffer();
        elem.Append(BookmarkStart.b("", seed) + separator + BookmarkStart.b("", seed));

        if (dropdown.IsLocked == true)
            elem.Append(separator + BookmarkStart.b("", seed));

        elem.Append(BookmarkStart.b("", seed) + separator + BookmarkStart.b("", seed) + separator + BookmarkStart.b("", seed));
        elem.Append(WriteCharacterFormat(dropdown.CharacterFormat));
        elem.Append(BookmarkStart.b("", seed));
        elem.Append(GetFieldKeyword(dropdown.Type));
        elem.Append(BookmarkStart.b("", seed));
        elem.Append(BookmarkStart.b("", seed) + separator + BookmarkStart.b("", seed));
        elem.Append(BookmarkStart.b("", seed) + separator + BookmarkStart.b("", seed));
        elem.Append(separator + BookmarkStart.b("", seed));
        elem.Append(separator + BookmarkStart.b("", seed));

        if (dropdown.CalculateOnExit == true)
            elem.Append(separator + BookmarkStart.b("", seed));

        elem.Append(separator + BookmarkStart.b("", seed));
        elem.Append(separator + BookmarkStart.b("", seed));

        if (!string.IsNullOrEmpty(dropdown.Name))
        {
            elem.Append(BookmarkStart.b("", seed) + separator + BookmarkStart.b("", seed));
            elem.Append(EscapeText(dropdown.Name) + BookmarkStart.b("", seed));
        }

        elem.Append(BookmarkStart.b("", seed));

        // Each item is written in index order, with its text escaped and wrapped in its own
        // pieces. With three items, entries 0, 1 and 2 appear in turn; with none, the loop is
        // skipped and only the closing pieces follow the header.
        cnt = dropdown.DropDownItems.Count;

        while (id < cnt)
        {
            elem.Append(BookmarkStart.b("", seed) + separator + BookmarkStart.b("", seed));
            elem.Append(EscapeText(dropdown.DropDownItems[id].Text));
            elem.Append(BookmarkStart.b("", seed));
            id++;
        }

        elem.Append(BookmarkStart.b("", seed));

        return elem;
    }

    /// <summary>
    /// Start and end marks share the id space of NextElementId. A start mark takes a fresh id and
    /// records it under CommentId, and an end mark reuses the id recorded for the same CommentId.
    /// </summary>
    private TextBuffer WriteCommentMark(CommentMark commentMark)
    {
        int seed = 6;
        TextBuffer elem = new TextBuffer();

        int id;

        if (commentMark.Type == CommentMarkType.CommentStart)
        {
            elem.Append(BookmarkStart.b("", seed) + separator + BookmarkStart.b("", seed) + separator + BookmarkStart.b("", seed));
            id = NextElementId();
            elem.Append(id.ToString());
            // This entry is what the matching end mark and WriteComment later look up, which ties
            // the range and the comment to one id.
            CounterMap().Add(commentMark.CommentId, id);
        }
        else
        {
            elem.Append(BookmarkStart.b("", seed) + separator + BookmarkStart.b("", seed) + separator + BookmarkStart.b("", seed));
            // This lookup depends on the start mark for this CommentId having been written first.
            id = CounterMap()[commentMark.CommentId];
            elem.Append(id.ToString());
        }

        elem.Append(BookmarkStart.b("", seed));

        return elem;
    }

    private void WriteComment(Comment comment)
    {
        int seed = 17;
        TextBuffer elem = new TextBuffer();
        string id = null;

        // A comment whose CommentId already has an id, recorded by an earlier start mark, reuses
        // that id, so its text links to the range it annotates.
        if (commentIdMap != null && CounterMap().ContainsKey(comment.Format.CommentId))
        {
            int cid = CounterMap()[comment.Format.CommentId];
            id = cid.ToString();
        }

        // With no recorded id, a fresh one is taken only when the comment has items. A comment
        // with no items and no mapping keeps a null id, and its id block below is left out.
        if (id == null && comment.Items.Count != 0)
        {
            int nid = NextElementId();
            id = nid.ToString();
        }

        // WriteCommentRange writes the start mark, the items and the end mark to EndnoteBuffer
        // before this comment's header is added there.
        if (comment.AppendItems)
            WriteCommentRange(comment, int.Parse(id));

        elem.Append(BookmarkStart.b("", seed));

        // Initials and author are each written only when non-empty, and they go out as given,
        // without EscapeText.
        if (!string.IsNullOrEmpty(comment.Format.Initial))
        {
            elem.Append(WriteCharacterFormat(comment.CharacterFormat));
            elem.Append(BookmarkStart.b("", seed) + separator + BookmarkStart.b("", seed) + separator + BookmarkStart.b("", seed));
            elem.Append(comment.Format.Initial);
            elem.Append(BookmarkStart.b("", seed));
        }

        if (!string.IsNullOrEmpty(comment.Format.Author))
        {
            elem.Append(BookmarkStart.b("", seed) + separator + BookmarkStart.b("", seed) + separator + BookmarkStart.b("", seed));
            elem.Append(comment.Format.Author);
            elem.Append(BookmarkStart.b("", seed));
        }

        elem.Append(separator + BookmarkStart.b("", seed));
        elem.Append(BookmarkStart.b("", seed) + separator + BookmarkStart.b("", seed) + separator + BookmarkStart.b("", seed));

        if (id != null)
        {
            elem.Append(BookmarkStart.b("", seed) + separator + BookmarkStart.b("", seed) + separator + BookmarkStart.b("", seed));
            elem.Append(id);
            elem.Append(BookmarkStart.b("", seed));
        }

        // The order matters: the header goes first, WriteBodyItems then writes the comment body,
        // and the final piece closes the comment after the body.
        EndnoteBuffer().Append(elem);
        WriteBodyItems(comment.Body.Items);
        EndnoteBuffer().Append(BookmarkStart.b("", seed));
    }

    /// <summary>
    /// Both marks carry the given id as their CommentId. Writing the start mark records
    /// CounterMap[id] as a fresh element id, and the end mark reads that same entry back; for
    /// example, id 5 maps both marks to one new element id.
    /// </summary>
    private void WriteCommentRange(Comment comment, int id)
    {
        CommentMark start = new CommentMark(comment.Document, id, CommentMarkType.CommentStart);
        CommentMark end = new CommentMark(comment.Document, id, CommentMarkType.CommentEnd);
        EndnoteBuffer().Append(WriteCommentMark(start));
        // The comment's items are written between the two marks, so they fall inside the marked
        // range.
        foreach (ParagraphBase para in comment.Items)
        {
            this.WriteParagraphItem(para);
        }

        EndnoteBuffer().Append(WriteCommentMark(end));

        return;
    }

    /// <summary>
    /// A value in styles for property i wins. Failing that, fallbackColor is used only when
    /// fallback has property i and the color is not empty; with neither, the result is an empty
    /// string. For example, if styles lacks i and fallback has it with Color.Blue, Blue is a known
    /// named color and goes to ResolveColorName.
    /// </summary>
    private string BuildColorStyle(CharacterFormat styles, System.Drawing.Color defaultColor, CharacterFormat fallback, System.Drawing.Color fallbackColor, int i, string s)
    {
        if (styles.HasValue(i))
        {
            if (defaultColor.IsNamedColor && defaultColor.IsKnownColor)
                return ResolveColorName(defaultColor, s);
            else
                return GetColorClass(defaultColor, s);
        }

        if (fallback != null && fallback.HasValue(i))
        {
            if (!fallbackColor.IsEmpty)
            {
                if (fallbackColor.IsNamedColor && fallbackColor.IsKnownColor)
                    return ResolveColorName(fallbackColor, s);
                else
                    return GetColorClass(fallbackColor, s);
            }
        }

        return string.Empty;
    }

    // convert to supported color
    private string ResolveColorName(System.Drawing.Color color, string s)
    {
        int seed = 7;
        int colorInd;
        System.Drawing.Color mapped = default(System.Drawing.Color);
        string tm = color.Name;

        if (tm != null)
        {
            // The name table is built on the first call only and stored in
            // LookupTables.ColorNameIndices, so later calls reuse the same dictionary.
            if (LookupTables.ColorNameIndices == null)
            {
                Dictionary<string, int> dict = new Dictionary<string, int>(13);

                dict.Add(BookmarkStart.b("", seed), 0);
                dict.Add(BookmarkStart.b("", seed), 1);
                dict.Add(BookmarkStart.b("", seed), 2);
                dict.Add(BookmarkStart.b("", seed), 3);
                dict.Add(BookmarkStart.b("", seed), 4);
                dict.Add(BookmarkStart.b("", seed), 5);
                dict.Add(BookmarkStart.b("", seed), 6);
                dict.Add(BookmarkStart.b("", seed), 7);
                dict.Add(BookmarkStart.b("", seed), 8);
                dict.Add(BookmarkStart.b("", seed), 9);
                dict.Add(BookmarkStart.b("", seed), 10);
                dict.Add(BookmarkStart.b("", seed), 11);
                dict.Add(BookmarkStart.b("", seed), 12);

                LookupTables.ColorNameIndices = dict;
            }

            // Each index found in the table selects fixed RGB values through FromArgb, which sets
            // alpha to 255; index 9, for instance, yields (0, 0, 255).
            if (LookupTables.ColorNameIndices.TryGetValue(tm, out colorInd))
            {
                switch (colorInd)
                {
                    case 0:
                        mapped = System.Drawing.Color.FromArgb(255, 0, 0);
                        break;
                    case 1:
                        mapped = System.Drawing.Color.FromArgb(0, 255, 0);
                        break;
                    case 2:
                        mapped = System.Drawing.Color.FromArgb(128, 128, 0);
                        break;
                    case 3:
                        mapped = System.Drawing.Color.FromArgb(0, 0, 128);
                        break;
                    case 4:
                        mapped = System.Drawing.Color.FromArgb(255, 0, 255);
                        break;
                    case 5:
                        mapped = System.Drawing.Color.FromArgb(0, 255, 255);
                        break;
                    case 6:
                        mapped = System.Drawing.Color.FromArgb(255, 0, 0);
                        break;
                    case 7:
                        mapped = System.Drawing.Color.FromArgb(0, 128, 0);
                        break;
                    case 8:
                        mapped = System.Drawing.Color.FromArgb(255, 255, 0);
                        break;
                    case 9:
                        mapped = System.Drawing.Color.FromArgb(0, 0, 255);
                        break;
                    case 10:
                        mapped = System.Drawing.Color.FromArgb(128, 0, 128);
                        break;
                    case 11:
                        mapped = System.Drawing.Color.FromArgb(0, 128, 128);
                        break;
                    case 12:
                        mapped = System.Drawing.Color.FromArgb(128, 100, 0);
                        break;
                }
            }
        }

        // When the name is absent from the table, mapped keeps its default value and is empty, so
        // the original color goes to GetColorClass unchanged.
        if (mapped.IsEmpty)
            return GetColorClass(color, s);

        return GetColorClass(mapped, s);
    }

    /// <summary>
    /// The closing piece depends on the note flags. Both footnotes and endnotes started picks the
    /// first branch and endnotes alone picks the second; every other case, including footnotes
    /// alone, falls through to the last append.
    /// </summary>
    private void CloseOpenFields()
    {
        int seed = 19;

        if (footnotesStarted && endnotesStarted)
        {
            CommentBuffer().Append(separator + BookmarkStart.b("", seed));
            return;
        }

        if (endnotesStarted)
        {
            CommentBuffer().Append(separator + BookmarkStart.b("", seed));
            return;
        }

        CommentBuffer().Append(separator + BookmarkStart.b("", seed));
    }
    #endregion
}
