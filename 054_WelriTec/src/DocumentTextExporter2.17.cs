/*
 * Turns form fields, comment marks, comments and character colors of a document into RTF control
 * text. The check box and drop-down writers build their field text in a TextBuffer and return it
 * to the caller. Comments are appended straight into SectionBuffer(), and when a comment carries
 * its anchored paragraphs, those paragraphs are bracketed by start and end marks. Comment marks
 * share state through NumberMap(): a start mark draws a fresh id from NextNodeId() and stores it
 * under its comment id, so the matching end mark must be written after it. Color resolution
 * prefers the run's own color, then the default format's, and rewrites a fixed set of known color
 * names to RGB values before GetColorRef builds the reference.
 */
using System;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Interface;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec;
using System.Drawing;

internal partial class DocumentTextExporter2 : ExporterBase, IDisposable
{
    #region Export formField
    /// <summary>
    /// Builds the RTF text for a check box form field and returns it without writing to the section
    /// buffer; the field is also pushed onto ObjectStack().
    /// </summary>
    private string WriteCheckBox(CheckBoxFormField field)
    {
        string result = null;
        ObjectStack().Push(field);
        using (TextBuffer fieldBuilder = new TextBuffer())
        {
            fieldBuilder.Append(RtfHelper.HyBra + newLine + RtfHelper.Space);
            if (field.IsLocked)
            {
                fieldBuilder.Append(newLine + _fLockWord);   // '_fLockWord' specifies whether the field's result is locked
            }

            fieldBuilder.Append(RtfHelper.HyBra + newLine + RtfHelper.Space + newLine + RtfHelper.Space);
            fieldBuilder.Append(CharacterFormatToRtf(field.CharacterFormat));
            fieldBuilder.Append(RtfHelper.Space);

            fieldBuilder.Append(FieldTypeToName(field.Type));

            fieldBuilder.Append(RtfHelper.HyBrb);
            fieldBuilder.Append(RtfHelper.HyBra + newLine + _docDestinationWord);
            fieldBuilder.Append(RtfHelper.HyBra + newLine + RtfHelper.Space);
            fieldBuilder.Append(newLine + _ffTypeWord);
            // Auto sizing is written as size flag 0 and any other size type as 1.
            if (field.SizeType == CheckBoxSizeType.Auto)
            {
                fieldBuilder.Append(newLine + _ffSizeWord + 0);
            }
            else
            {
                fieldBuilder.Append(newLine + _ffSizeWord + 1);
            }

            fieldBuilder.Append(newLine + _ffCheckBoxWord);
            if (field.CalculateOnExit)
            {
                fieldBuilder.Append(newLine + _fRecalcWord);
            }

            // The check box size is doubled because the value is written in half-points, so a size
            // of 10 is emitted as 20.
            fieldBuilder.Append(newLine + _ffHpsWord + field.CheckBoxSize * 2);
            // The name group is written only for a non-empty name, so an unnamed field gets no
            // name entry at all.
            if (!string.IsNullOrEmpty(field.Name))
            {
                fieldBuilder.Append(RtfHelper.HyBra + newLine + _ffNameWord);
                fieldBuilder.Append(field.Name + RtfHelper.HyBrb);
            }

            // The checked state is always written, as 1 or 0, so a reader never has to infer a
            // default.
            if (field.Checked)
            {
                fieldBuilder.Append(newLine + _fcheckedWord + 1);
            }
            else
            {
                fieldBuilder.Append(newLine + _fcheckedWord + 0);
            }

            fieldBuilder.Append(RtfHelper.HyBrb);

            result = fieldBuilder.ToString();
        }

        return result;
    }

    /// <summary>
    /// Builds the RTF text for a drop-down form field, writing the field properties first and then
    /// one list entry per item; the field is also pushed onto ObjectStack().
    /// </summary>
    private string WriteDropDown(DropDownFormField field)
    {
        int index = 0;
        int count = 0;
        string result = null;

        ObjectStack().Push(field);
        using (TextBuffer fieldBuilder = new TextBuffer())
        {
            fieldBuilder.Append(RtfHelper.HyBra + newLine + RtfHelper.Space);
            if (field.IsLocked)
            {
                fieldBuilder.Append(newLine + _fLockWord);   // '_fLockWord' specifies whether the field's result is locked
            }

            fieldBuilder.Append(RtfHelper.HyBra + newLine + RtfHelper.Space + newLine + RtfHelper.Space);
            fieldBuilder.Append(CharacterFormatToRtf(field.CharacterFormat));
            fieldBuilder.Append(RtfHelper.Space);

            fieldBuilder.Append(FieldTypeToName(field.Type));

            fieldBuilder.Append(RtfHelper.HyBrb);
            fieldBuilder.Append(RtfHelper.HyBra + newLine + _docDestinationWord);
            fieldBuilder.Append(RtfHelper.HyBra + newLine + RtfHelper.Space);
            fieldBuilder.Append(newLine + _ffTypeWord);
            fieldBuilder.Append(newLine + _ffFormatWord);

            if (field.CalculateOnExit)
            {
                fieldBuilder.Append(newLine + _fRecalcWord);
            }

            fieldBuilder.Append(newLine + _ffHpsWord);
            fieldBuilder.Append(newLine + _ffDeftWord);

            if (!string.IsNullOrEmpty(field.Name))
            {
                fieldBuilder.Append(RtfHelper.HyBra + newLine + _ffNameWord);
                fieldBuilder.Append(field.Name + RtfHelper.HyBrb);
            }

            fieldBuilder.Append(RtfHelper.HyBrb);

            // The items are appended after the property group closes, each in its own group in
            // list order, so an empty list simply adds no entries.
            index = 0;
            count = field.DropDownItems.Count;
            while (index < count)
            {
                fieldBuilder.Append(RtfHelper.HyBra + newLine + _ffListWord);
                fieldBuilder.Append(field.DropDownItems[index].Text);
                fieldBuilder.Append(RtfHelper.HyBrb);
                index++;
            }

            fieldBuilder.Append(RtfHelper.HyBrb);
            result = fieldBuilder.ToString();
        }

        return result;
    }
    #endregion

    #region Export CommentMark
    /// <summary>
    /// Writes an annotation start or end mark and returns its text; the numeric tag links the pair
    /// through NumberMap().
    /// </summary>
    private string WriteCommentMark(CommentMark mark)
    {
        string output = null;
        using (TextBuffer markBuilder = new TextBuffer())
        {
          int tagCode;
          // A start mark takes a new id from NextNodeId() and records it under the comment id so
          // that its end mark can reuse the same number.
          if (mark.Type == CommentMarkType.CommentStart)
          {
            markBuilder.Append(RtfHelper.HyBra + newLine + RtfHelper.Space + newLine + _annotationStart);

            tagCode = NextNodeId();
            markBuilder.Append(tagCode.ToString());
            NumberMap().Add(mark.CommentId, tagCode);
          }
          else
          {
            markBuilder.Append(RtfHelper.HyBra + newLine + RtfHelper.Space + newLine + _annotationEnd);

            // The end mark reads the id recorded by its start mark, so the start must already have
            // been written for this comment id.
            tagCode = NumberMap()[mark.CommentId];
            markBuilder.Append(tagCode.ToString());
          }

          markBuilder.Append(RtfHelper.HyBrb);
          output = markBuilder.ToString();
        }
        return output;
    }
    #endregion

    #region Export Comment
    /// <summary>
    /// Appends a whole comment to the section buffer: an optional anchored range, then the author
    /// data, the annotation group and the comment body.
    /// </summary>
    private void WriteComment(Comment comment)
    {
        string tagBkmk = null;
        using (TextBuffer commentBuilder = new TextBuffer())
        {
            // A tag already mapped for this comment's bookmark is reused. Otherwise a comment with
            // items gets a fresh id from NextNodeId(), and a comment with neither keeps a null
            // tag.
            if (commentIds != null && NumberMap().ContainsKey(comment.Format.TagBkmk))
            {
                int cmTag = NumberMap()[comment.Format.TagBkmk];
                tagBkmk = cmTag.ToString();
            }

            if (tagBkmk == null && comment.Items.Count != 0)
            {
                int tagCode = NextNodeId();
                tagBkmk = tagCode.ToString();
            }

            // With AppendItems set, the anchored paragraphs are written before the annotation
            // itself, wrapped in marks keyed by the tag number.
            if (comment.AppendItems)
            {
                WriteCommentRange(comment, int.Parse(tagBkmk));
            }

            commentBuilder.Append(RtfHelper.HyBra);

            // The character format is emitted only together with the initial; a comment without an
            // initial writes no format here.
            if (!string.IsNullOrEmpty(comment.Format.Initial))
            {
                commentBuilder.Append(CharacterFormatToRtf(comment.ParaItemCharFormat));
                commentBuilder.Append(RtfHelper.HyBra + newLine + RtfHelper.Space + newLine + _atnDate);
                commentBuilder.Append(comment.Format.Initial);
                commentBuilder.Append(RtfHelper.HyBrb);
            }

            if (!string.IsNullOrEmpty(comment.Format.Author))
            {
                commentBuilder.Append(RtfHelper.HyBra + newLine + RtfHelper.Space + newLine + _atnAuthor);
                commentBuilder.Append(comment.Format.Author);
                commentBuilder.Append(RtfHelper.HyBrb);
            }

            commentBuilder.Append(newLine + _annotation);
            commentBuilder.Append(RtfHelper.HyBra + newLine + RtfHelper.Space + newLine + _atrfstart);

            // The parent reference is written only when a tag was found or allocated above.
            if (tagBkmk != null)
            {
                commentBuilder.Append(RtfHelper.HyBra + newLine + RtfHelper.Space + newLine + _atnParent);
                commentBuilder.Append(tagBkmk);
                commentBuilder.Append(RtfHelper.HyBrb);
            }

            // The header text goes into the section buffer before the body, because
            // WriteBodyRegion appends to the same buffer; the closing brace then ends the comment
            // group.
            SectionBuffer().Append(commentBuilder.ToString());
            WriteBodyRegion(comment.Body.Items);
            SectionBuffer().Append(RtfHelper.HyBrb);
        }
    }
    /// <summary>
    /// Writes the comment's paragraphs between a start and an end mark that both use tagCode as
    /// their comment id, so the end lookup finds the id the start stored.
    /// </summary>
    private void WriteCommentRange(Comment comment, int tagCode)
    {
        CommentMark markStart = new CommentMark(comment.Document, tagCode, CommentMarkType.CommentStart);
        CommentMark markEnd = new CommentMark(comment.Document, tagCode, CommentMarkType.CommentEnd);
        SectionBuffer().Append(WriteCommentMark(markStart));

        foreach (ParagraphBase element in comment.Items)
        {
          WriteParagraph(element);
        }
        SectionBuffer().Append(WriteCommentMark(markEnd));
    }
    #endregion

    #region Export Color
    /// <summary>
    /// Chooses the color reference for one color property: the format's own color when it is set at
    /// styleIndex and not empty, else the default format's color under the same test, else an empty
    /// string.
    /// </summary>
    private string ResolveColor(CharacterFormat cf, System.Drawing.Color colorFt,
      CharacterFormat defaultCF, System.Drawing.Color defaultColorFt, int styleIndex, string colorProperty)
    {
      // Only known named colors go through the name table; colors built from ARGB values are not
      // named and go straight to GetColorRef.
      if (cf.HasValue(styleIndex) && !colorFt.IsEmpty)
      {
        if (colorFt.IsNamedColor && colorFt.IsKnownColor)
          return ResolveNamedColor(colorFt, colorProperty);

        return GetColorRef(colorFt, colorProperty);
      }
      else if (defaultCF != null && defaultCF.HasValue(styleIndex) && !defaultColorFt.IsEmpty)
      {
        if (defaultColorFt.IsNamedColor && defaultColorFt.IsKnownColor)
          return ResolveNamedColor(defaultColorFt, colorProperty);

        return GetColorRef(defaultColorFt, colorProperty);
      }
      else
      {
        // An empty string means no color is written for this property.
        return string.Empty;
      }
    }

    /// <summary>
    /// Maps a known color name to a fixed RGB value before building the reference; for example Blue
    /// becomes (0, 0, 255) and is then passed to GetColorRef.
    /// </summary>
    private string ResolveNamedColor(System.Drawing.Color color, string colorProperty)
    {
        string colorSn = color.Name;
        System.Drawing.Color cr;

        switch (colorSn)
        {
            case "Red":
                cr = System.Drawing.Color.FromArgb(255, 0, 0);
                break;
            case "Green":
                cr = System.Drawing.Color.FromArgb(0, 255, 0);
                break;
            case "DarkYellow":
                cr = System.Drawing.Color.FromArgb(128, 128, 0);
                break;
            case "DarkBlue":
                cr = System.Drawing.Color.FromArgb(0, 0, 128);
                break;
            case "Magenta":
                cr = System.Drawing.Color.FromArgb(255, 0, 255);
                break;
            case "Cyan":
                cr = System.Drawing.Color.FromArgb(0, 255, 255);
                break;
            case "DarkRed":
                cr = System.Drawing.Color.FromArgb(255, 0, 0);
                break;
            case "DarkGreen":
                cr = System.Drawing.Color.FromArgb(0, 128, 0);
                break;
            case "Yellow":
                cr = System.Drawing.Color.FromArgb(255, 255, 0);
                break;
            case "Blue":
                cr = System.Drawing.Color.FromArgb(0, 0, 255);
                break;
            case "DarkMagenta":
                cr = System.Drawing.Color.FromArgb(128, 0, 128);
                break;
            case "DarkCyan":
                cr = System.Drawing.Color.FromArgb(0, 128, 128);
                break;
            case "Gold":
                cr = System.Drawing.Color.FromArgb(128, 100, 0);
                break;
            // Any known color not listed keeps its own value unchanged.
            default:
                cr = color;
                break;
        }

        return GetColorRef(cr, colorProperty);
    }
    #endregion
}
