/*
 * Serializes text, check box and drop-down form fields and comments to RTF text by appending fixed
 * fragments and control words to RtfBuffer instances, with each control word built from
 * controlPrefix. The three field writers push their field onto the state stack and return a buffer
 * for the caller to place. WriteFieldItem hands text form data to WriteTextFormField. Comment
 * output is split between WriteCommentMark, which assigns sequence numbers and records them in the
 * number map by CommentId, and WriteComment, which reads that map, can write the commented range
 * through WriteCommentRange, and appends straight to the page buffer.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class RtfExporter : LayoutConstants, IDisposable
{
  /// <summary>
  /// Builds the field header for a text form field: opening fragments, an extra control word when
  /// the field is locked, the character formatting and the field type name. The field is pushed on
  /// the state stack and stays there when this method returns.
  /// </summary>
  private RtfBuffer WriteFieldItem(TextFormField field)
  {
    this.GetStateStack().Push(field);
    RtfBuffer buffer = new RtfBuffer();
    buffer.AppendText(BookmarkStart.b("\u3B5C\u3B58\u3B54", 6) + this.controlPrefix + BookmarkStart.b("\u3A51\u3A5B", 6));
    // Locked fields get one extra control word between the two opening sequences; unlocked fields
    // skip it.
    if (field.IsLocked)
      buffer.AppendText(this.controlPrefix + BookmarkStart.b("\u3A51\u3A5B", 6));
    buffer.AppendText(BookmarkStart.b("\u3B5C\u3B58\u3B54", 6) + this.controlPrefix + BookmarkStart.b("\u3A51\u3A5B", 6) + this.controlPrefix + BookmarkStart.b("\u3A6A\u3A5A\u3A58", 6));
    buffer.AppendText(this.CharacterFormatToRtf(field.CharacterFormat));
    buffer.AppendText(BookmarkStart.b("\u3A51\u3A5B", 6));
    buffer.AppendText(this.FieldTypeName(field.Type));
    buffer.AppendText(BookmarkStart.b("\u3A51\u3A5B", 6));
    // When the next sibling is itself a Field, the header is returned alone and WriteTextFormField
    // is not called, so no form data is written for this node.
    if (field.NextSibling is Field)
      return buffer;
    buffer.AppendAll(this.WriteTextFormField(field));
    return buffer;
  }

  /// <summary>
  /// Produces the form data for a text form field in this order: opening groups, one kind word,
  /// optional flags and length, then the name, default text and format groups, then a final
  /// fragment.
  /// </summary>
  private RtfBuffer WriteTextFormField(TextFormField field)
  {
    RtfBuffer buffer = new RtfBuffer();
    buffer.AppendText(BookmarkStart.b("\u3A43\u3A53", 9) + this.controlPrefix + BookmarkStart.b("\u3A5C", 9) + this.controlPrefix + BookmarkStart.b("\u3A6A\u3A58\u3A5C", 9));
    buffer.AppendText(BookmarkStart.b("\u3A43\u3A53", 9) + this.controlPrefix + BookmarkStart.b("\u3A5C", 9));
    TextFormFieldType textFieldType = field.TextFieldType;
    // Each listed TextFieldType maps to one control word; a value not listed in the switch adds
    // nothing, and output continues with the flags.
    switch (textFieldType)
    {
      case TextFormFieldType.RegularText:
        buffer.AppendText(this.controlPrefix + BookmarkStart.b("\u3A58\u3A43\u3A57\u3A59", 9));
        break;
      case TextFormFieldType.NumberText:
        buffer.AppendText(this.controlPrefix + BookmarkStart.b("\u3A4D\u3A43\u3A55\u3A58", 9));
        break;
      case TextFormFieldType.DateText:
        buffer.AppendText(this.controlPrefix + BookmarkStart.b("\u3A4B\u3A50\u3A43\u3A59\u3A58", 9));
        break;
      case TextFormFieldType.CurrentDate:
        buffer.AppendText(this.controlPrefix + BookmarkStart.b("\u3A4C\u3A52\u3A58\u3A5F\u3A58\u3A53\u3A54", 9));
        break;
      case TextFormFieldType.CurrentTime:
        buffer.AppendText(this.controlPrefix + BookmarkStart.b("\u3A5B\u3A54\u3A59\u3A58", 9));
        break;
      case TextFormFieldType.Calculation:
        buffer.AppendText(this.controlPrefix + BookmarkStart.b("\u3A43\u3A52\u3A4C\u3A53\u3A53\u3A43\u3A59\u3A4C", 9));
        break;
    }
    if (field.CalculateOnExit)
      buffer.AppendText(this.controlPrefix + BookmarkStart.b("\u3A69\u3A5C\u3A54\u3A43\u3A58\u3A5A\u3A58\u3A4D\u3A5E", 9));
    // Zero writes nothing; any other value is written as its decimal text, so 25 gives the control
    // word followed by "25".
    if (field.MaximumLength != 0)
      buffer.AppendText(this.controlPrefix + BookmarkStart.b("\u3A4C\u3A5F\u3A55\u3A54", 9) + field.MaximumLength.ToString());
    buffer.AppendText(this.controlPrefix + BookmarkStart.b("\u3A50\u3A58\u3A55\u3A4C\u3A59", 9));
    // Name and default text each get their own group only when non-empty, and both go through
    // EncodeRtfText before being written.
    if (!string.IsNullOrEmpty(field.Name))
    {
      buffer.AppendText(BookmarkStart.b("\u3A43\u3A53", 9) + this.controlPrefix + BookmarkStart.b("\u3A5C", 9));
      buffer.AppendText(this.EncodeRtfText(field.Name) + BookmarkStart.b("\u3A5C", 9));
    }
    if (!string.IsNullOrEmpty(field.DefaultText))
    {
      buffer.AppendText(BookmarkStart.b("\u3A43\u3A53", 9) + this.controlPrefix + BookmarkStart.b("\u3A5C", 9));
      buffer.AppendText(this.EncodeRtfText(field.DefaultText) + BookmarkStart.b("\u3A5C", 9));
    }
    // TextFormat wins over StringFormat: with TextFormat.Uppercase and StringFormat "0.00", only
    // the uppercase fragment is written. StringFormat is used only when TextFormat is None.
    if (field.TextFormat != TextFormat.None)
    {
      buffer.AppendText(BookmarkStart.b("\u3A43\u3A58\u3A47\u3A58", 9) + this.controlPrefix + BookmarkStart.b("\u3A6B\u3A5F\u3A57\u3A53\u3A58", 9));
      // A TextFormat value outside the four cases writes the opening and closing fragments of the
      // format group with nothing between them.
      switch (field.TextFormat)
      {
        case TextFormat.Uppercase:
          buffer.AppendText(BookmarkStart.b("\u3A69\u3A43\u3A54\u3A5E\u3A58\u3A57\u3A53\u3A58", 9));
          break;
        case TextFormat.Lowercase:
          buffer.AppendText(BookmarkStart.b("\u3A5D\u3A5B\u3A47\u3A51\u3A55\u3A5F\u3A59\u3A52\u3A62\u3A58", 9));
          break;
        case TextFormat.FirstCapital:
          buffer.AppendText(BookmarkStart.b("\u3A6B\u3A5F\u3A63\u3A52\u3A59\u3A5B\u3A59\u3A55", 9));
          break;
        case TextFormat.Titlecase:
          buffer.AppendText(BookmarkStart.b("\u3A4C\u3A52\u3A58\u3A57\u3A54\u3A58\u3A58", 9));
          break;
      }
      buffer.AppendText(BookmarkStart.b("\u3A43\u3A57\u3A57\u3A5A", 9));
    }
    else if (!string.IsNullOrEmpty(field.StringFormat))
    {
      buffer.AppendText(BookmarkStart.b("\u3A43\u3A58\u3A47\u3A58", 9) + this.controlPrefix + BookmarkStart.b("\u3A6B\u3A5F\u3A57\u3A53\u3A58", 9));
      buffer.AppendText(this.EncodeRtfText(field.StringFormat));
      buffer.AppendText(BookmarkStart.b("\u3A43\u3A57\u3A57\u3A5A", 9));
    }
    // This final fragment is written in every case, after any format group, which has already
    // appended its own closing fragment.
    buffer.AppendText(BookmarkStart.b("\u3A43\u3A57\u3A57\u3A5A", 9));
    return buffer;
  }

  /// <summary>
  /// Writes the complete output for a check box form field in one buffer, header and form data
  /// together, unlike text fields, whose form data comes from a separate method. The field is
  /// pushed on the state stack and left there.
  /// </summary>
  private RtfBuffer WriteCheckBoxField(CheckBoxFormField field)
  {
    this.GetStateStack().Push(field);
    RtfBuffer buffer = new RtfBuffer();
    buffer.AppendText(BookmarkStart.b("\u3A53\u3A5B\u3A47\u3A53", 18) + this.controlPrefix + BookmarkStart.b("\u3A6A\u3A52\u3A59\u3A5F\u3A5B", 18));
    if (field.IsLocked)
      buffer.AppendText(this.controlPrefix + BookmarkStart.b("\u3A51\u3A5B", 18));
    buffer.AppendText(BookmarkStart.b("\u3A53\u3A5B\u3A47\u3A53", 18) + this.controlPrefix + BookmarkStart.b("\u3A6A\u3A52\u3A59\u3A5F\u3A5B", 18) + this.controlPrefix + BookmarkStart.b("\u3A6A\u3A58\u3A5D\u3A58\u3A54\u3A59\u3A4C\u3A5B", 18));
    buffer.AppendText(this.CharacterFormatToRtf(field.CharacterFormat));
    buffer.AppendText(BookmarkStart.b("\u3A51\u3A5B", 18));
    buffer.AppendText(this.FieldTypeName(field.Type));
    buffer.AppendText(BookmarkStart.b("\u3A51\u3A5B", 18));
    buffer.AppendText(BookmarkStart.b("\u3A53\u3A5B\u3A47\u3A53", 18) + this.controlPrefix + BookmarkStart.b("\u3A6A\u3A58\u3A5B\u3A4C\u3A5B\u3A58\u3A59\u3A4C\u3A58\u3A53\u3A5C", 18));
    buffer.AppendText(BookmarkStart.b("\u3A53\u3A5B\u3A47\u3A53", 18) + this.controlPrefix + BookmarkStart.b("\u3A6A\u3A4C\u3A58\u3A53\u3A59\u3A5F", 18));
    buffer.AppendText(this.controlPrefix + BookmarkStart.b("\u3A6A\u3A53\u3A43\u3A58\u3A53\u3A45\u3A58", 18));
    // Auto sizing writes one control word and any other SizeType writes a different one; the size
    // value below is written either way.
    if (field.SizeType == CheckBoxSizeType.Auto)
      buffer.AppendText(this.controlPrefix + BookmarkStart.b("\u3A6B\u3A5F\u3A57\u3A43\u3A59\u3A52\u3A53\u3A58", 18));
    else
      buffer.AppendText(this.controlPrefix + BookmarkStart.b("\u3A59\u3A47\u3A58", 18));
    buffer.AppendText(this.controlPrefix + BookmarkStart.b("\u3A5A\u3A58\u3A43\u3A51\u3A54\u3A5F\u3A58\u3A62", 18));
    if (field.CalculateOnExit)
      buffer.AppendText(this.controlPrefix + BookmarkStart.b("\u3A69\u3A43\u3A54\u3A5E\u3A58\u3A57\u3A53\u3A58", 18));
    // CheckBoxSize is doubled before writing, so a size of 10 is written as "20". The value is
    // written even when SizeType is Auto.
    buffer.AppendText(this.controlPrefix + BookmarkStart.b("\u3A40\u3A6A", 18) + (field.CheckBoxSize * 2).ToString());
    if (!string.IsNullOrEmpty(field.Name))
    {
      buffer.AppendText(BookmarkStart.b("\u3A53\u3A5C\u3A5B", 18) + this.controlPrefix + BookmarkStart.b("\u3A5C\u3A5D\u3A53\u3A5B", 18));
      buffer.AppendText(this.EncodeRtfText(field.Name) + BookmarkStart.b("\u3A5C\u3A5D\u3A53\u3A5B", 18));
    }
    // Exactly one of two control words records the state, so the output always marks the box as
    // checked or unchecked.
    if (field.Checked)
      buffer.AppendText(this.controlPrefix + BookmarkStart.b("\u3A4D\u3A58\u3A5B\u3A4C\u3A58\u3A5E\u3A58\u3A59\u3A4C", 18));
    else
      buffer.AppendText(this.controlPrefix + BookmarkStart.b("\u3A4D\u3A58\u3A43\u3A5C\u3A43\u3A57\u3A59\u3A4D\u3A47\u3A58\u3A55\u3A59", 18));
    buffer.AppendText(BookmarkStart.b("\u3A51\u3A5B", 18));
    return buffer;
  }

  /// <summary>
  /// Writes the header and form data for a drop-down form field in one buffer, following the same
  /// header sequence as the check box writer, then one entry per drop-down item.
  /// </summary>
  private RtfBuffer WriteDropDownField(DropDownFormField field)
  {
    this.GetStateStack().Push(field);
    RtfBuffer buffer = new RtfBuffer();
    buffer.AppendText(BookmarkStart.b("\u3A59\u3A58\u3A47\u3A5B\u3A5B", 1) + this.controlPrefix + BookmarkStart.b("\u3A5B\u3A43\u3A51\u3A51\u3A58\u3A55\u3A45\u3A58", 1));
    if (field.IsLocked)
      buffer.AppendText(this.controlPrefix + BookmarkStart.b("\u3A51\u3A5B", 1));
    buffer.AppendText(BookmarkStart.b("\u3A53\u3A5B\u3A47\u3A53", 1) + this.controlPrefix + BookmarkStart.b("\u3A6A\u3A52\u3A59\u3A5F\u3A5B", 1) + this.controlPrefix + BookmarkStart.b("\u3A6A\u3A58\u3A5D\u3A58\u3A54\u3A59\u3A4C\u3A5B", 1));
    buffer.AppendText(this.CharacterFormatToRtf(field.CharacterFormat));
    buffer.AppendText(BookmarkStart.b("\u3A51\u3A5B", 1));
    buffer.AppendText(this.FieldTypeName(field.Type));
    buffer.AppendText(BookmarkStart.b("\u3A51\u3A5B", 1));
    buffer.AppendText(BookmarkStart.b("\u3A53\u3A5B\u3A47\u3A53", 1) + this.controlPrefix + BookmarkStart.b("\u3A6A\u3A58\u3A5B\u3A4C\u3A5B\u3A58\u3A59\u3A4C\u3A58\u3A53\u3A5C", 1));
    buffer.AppendText(BookmarkStart.b("\u3A53\u3A5B\u3A47\u3A53", 1) + this.controlPrefix + BookmarkStart.b("\u3A6A\u3A4C\u3A58\u3A53\u3A59\u3A5F", 1));
    buffer.AppendText(this.controlPrefix + BookmarkStart.b("\u3A6A\u3A53\u3A43\u3A58\u3A53\u3A45\u3A58", 1));
    buffer.AppendText(this.controlPrefix + BookmarkStart.b("\u3A59\u3A47\u3A58", 1));
    if (field.CalculateOnExit)
      buffer.AppendText(this.controlPrefix + BookmarkStart.b("\u3A69\u3A43\u3A54\u3A5E\u3A58\u3A57\u3A53\u3A58", 1));
    buffer.AppendText(this.controlPrefix + BookmarkStart.b("\u3A4C\u3A52\u3A58\u3A57\u3A54\u3A58\u3A58", 1));
    buffer.AppendText(this.controlPrefix + BookmarkStart.b("\u3A6A\u3A58\u3A58\u3A53\u3A54\u3A53", 1));
    if (!string.IsNullOrEmpty(field.Name))
    {
      buffer.AppendText(BookmarkStart.b("\u3A53\u3A5C\u3A5B", 1) + this.controlPrefix + BookmarkStart.b("\u3A53\u3A5B", 1));
      buffer.AppendText(this.EncodeRtfText(field.Name) + BookmarkStart.b("\u3A59\u3A58\u3A47\u3A5B\u3A5B", 1));
    }
    buffer.AppendText(BookmarkStart.b("\u3A59\u3A58\u3A47\u3A5B\u3A5B", 1));
    // Items are written in list order, each one's Text encoded with EncodeRtfText between its own
    // pair of fragments. An empty DropDownItems list writes no entries and goes straight to the
    // last fragment.
    for (int index = 0; index < field.DropDownItems.Count; ++index)
    {
      buffer.AppendText(BookmarkStart.b("\u3A53\u3A5B\u3A47\u3A53", 1) + this.controlPrefix + BookmarkStart.b("\u3A45\u3A52\u3A53\u3A58", 1));
      buffer.AppendText(this.EncodeRtfText(field.DropDownItems[index].Text));
      buffer.AppendText(BookmarkStart.b("\u3A5C\u3A5A\u3A54\u3A59\u3A47\u3A58", 1));
    }
    buffer.AppendText(BookmarkStart.b("\u3A51\u3A5B", 1));
    return buffer;
  }

  /// <summary>
  /// Writes the start or end marker of a commented range; any mark type other than CommentStart is
  /// written as an end marker.
  /// </summary>
  private RtfBuffer WriteCommentMark(CommentMark mark)
  {
    RtfBuffer buffer = new RtfBuffer();
    if (mark.Type == CommentMarkType.CommentStart)
    {
      buffer.AppendText(BookmarkStart.b("\u3A59\u3A58\u3A57\u3A47\u3A53\u3A52\u3A58\u3A47\u3A59\u3A5B", 0) + this.controlPrefix + BookmarkStart.b("\u3A5A\u3A47\u3A43\u3A6A", 0) + this.controlPrefix + BookmarkStart.b("\u3A58\u3A54\u3A59", 0));
      // A start mark takes a new sequence number and stores it in the number map under its
      // CommentId, so the matching end mark and WriteComment can write the same number.
      int num = this.NextSequenceNumber();
      buffer.AppendText(num.ToString());
      this.GetNumberMap().Add(mark.CommentId, num);
    }
    else
    {
      buffer.AppendText(BookmarkStart.b("\u3A59\u3A58\u3A57\u3A47\u3A53\u3A52\u3A58\u3A47\u3A59\u3A5B", 0) + this.controlPrefix + BookmarkStart.b("\u3A5A\u3A47\u3A43\u3A6A", 0) + this.controlPrefix + BookmarkStart.b("\u3A5A\u3A43\u3A59", 0));
      // An end mark does not allocate a number; it reads the one stored by its start mark, so the
      // start mark with the same CommentId must be written first.
      int num1 = this.GetNumberMap()[mark.CommentId];
      buffer.AppendText(num1.ToString());
    }
    buffer.AppendText(BookmarkStart.b("\u3A59\u3A58\u3A57\u3A47\u3A53\u3A52\u3A58\u3A47\u3A59\u3A5B", 0));
    return buffer;
  }

  /// <summary>
  /// Writes a comment: resolves its number, can write the range it covers, then writes the header
  /// and the comment body into the page buffer.
  /// </summary>
  private void WriteComment(Comment comment)
  {
    RtfBuffer buffer = new RtfBuffer();
    string commentId = null;
    // Reuses the number already assigned to this CommentId by an earlier start mark; the map is
    // consulted only when commentIndexes is not null.
    if (this.commentIndexes != null && this.GetNumberMap().ContainsKey(comment.Format.CommentId))
    {
      int num = this.GetNumberMap()[comment.Format.CommentId];
      commentId = num.ToString();
    }
    // With no stored number, a comment that has items takes a fresh sequence number. A comment
    // with no items and no stored number keeps commentId null, and the reference group further
    // down is then left out.
    if (commentId == null && comment.Items.Count != 0)
      commentId = this.NextSequenceNumber().ToString();
    // When AppendItems is set, the start mark, the covered paragraphs and the end mark go to the
    // page buffer before this comment's header, using the number resolved above.
    if (comment.AppendItems)
      this.WriteCommentRange(comment, int.Parse(commentId));
    buffer.AppendText(BookmarkStart.b("\u3B5C\u3B58\u3B54", 15));
    // Initial and author are each written only when non-empty; character formatting is written
    // only together with the initial.
    if (!string.IsNullOrEmpty(comment.Format.Initial))
    {
      buffer.AppendText(this.CharacterFormatToRtf(comment.CharacterFormat));
      buffer.AppendText(BookmarkStart.b("\u3A54\u3A58\u3A5B\u3A6A\u3A51\u3A43\u3A57\u3A47", 15) + this.controlPrefix + BookmarkStart.b("\u3A6A\u3A58\u3A5B\u3A58\u3A43\u3A5B\u3A5B\u3A4C\u3A51\u3A58", 15) + this.controlPrefix + BookmarkStart.b("\u3A5C\u3A63\u3A5D\u3A43", 15));
      buffer.AppendText(comment.Format.Initial);
      buffer.AppendText(BookmarkStart.b("\u3A58\u3A47\u3A57\u3A54\u3A43\u3A5A\u3A6A\u3A58\u3A59\u3A5F\u3A51\u3A58", 15));
    }
    if (!string.IsNullOrEmpty(comment.Format.Author))
    {
      buffer.AppendText(BookmarkStart.b("\u3A6A\u3A57\u3A47\u3A58", 15) + this.controlPrefix + BookmarkStart.b("\u3A6A\u3A58\u3A5D\u3A58\u3A54\u3A59\u3A4C\u3A5B", 15) + this.controlPrefix + BookmarkStart.b("\u3A4C\u3A58\u3A51\u3A51\u3A58\u3A55\u3A45\u3A58", 15));
      buffer.AppendText(comment.Format.Author);
      buffer.AppendText(BookmarkStart.b("\u3A6A\u3A57\u3A47\u3A58", 15));
    }
    buffer.AppendText(this.controlPrefix + BookmarkStart.b("\u3A6A\u3A58\u3A5B\u3A4C\u3A5B\u3A58\u3A59\u3A4C\u3A58\u3A53\u3A5C", 15));
    buffer.AppendText(BookmarkStart.b("\u3B5C\u3B58\u3B54", 15) + this.controlPrefix + BookmarkStart.b("\u3B5C\u3B58\u3B54", 15) + this.controlPrefix + BookmarkStart.b("\u3B5C\u3B58\u3B54", 15));
    // The reference group is written only when a number was resolved, linking this comment to the
    // marks that carry the same number.
    if (commentId != null)
    {
      buffer.AppendText(BookmarkStart.b("\u3A56\u3A58\u3A55\u3A51\u3A43\u3A61\u3A6A\u3A58\u3A59\u3A58\u3A54\u3A5A", 15) + this.controlPrefix + BookmarkStart.b("\u3A56\u3A58\u3A55\u3A51\u3A43\u3A61\u3A6A\u3A58\u3A59\u3A58\u3A54\u3A5A", 15) + this.controlPrefix + BookmarkStart.b("\u3A56\u3A58\u3A55\u3A51\u3A43\u3A61\u3A6A\u3A58\u3A59\u3A58\u3A54\u3A5A", 15));
      buffer.AppendText(commentId);
      buffer.AppendText(BookmarkStart.b("\u3A56\u3A58\u3A55\u3A51\u3A43\u3A61\u3A6A\u3A58\u3A59\u3A58\u3A54\u3A5A", 15));
    }
    // The header buffer must be appended before WriteBodyItems runs, because the body items are
    // written straight to the page buffer and would otherwise come before the header.
    this.GetPageBuffer().AppendAll(buffer);
    this.WriteBodyItems(comment.Body.Items);
    // This final fragment follows the body, so the comment body sits between the header and this
    // fragment.
    this.GetPageBuffer().AppendText(BookmarkStart.b("\u3A6A\u3A58\u3A5D\u3A58\u3A54\u3A59\u3A4C", 15));
  }

  /// <summary>
  /// Creates a start mark and an end mark carrying id and writes them around the comment's
  /// paragraphs, exporting each item with ExportParagraph into the page buffer.
  /// </summary>
  private void WriteCommentRange(Comment comment, int id)
  {
    CommentMark startMark = new CommentMark(comment.Document, id, CommentMarkType.CommentStart);
    CommentMark endMark = new CommentMark(comment.Document, id, CommentMarkType.CommentEnd);
    // Writing the start mark through WriteCommentMark records a number for id in the number map,
    // which the end mark then looks up.
    this.GetPageBuffer().AppendAll(this.WriteCommentMark(startMark));
    foreach (ParagraphBase item in comment.Items)
      this.ExportParagraph(item);
    this.GetPageBuffer().AppendAll(this.WriteCommentMark(endMark));
  }
}
