internal partial class DocumentConverter : System.IDisposable
{
  /// <summary>
  /// Builds a field from a parsed node at the given position in the current paragraph. If the first
  /// result part is a FieldGroup that starts with a string, that string becomes the field name for
  /// CreateField. CreateField already inserts that name as result text, so skipFirst keeps it from
  /// being inserted a second time. Code parts go in before the separator, and the remaining result
  /// items go in before the end mark.
  /// </summary>
  private WelriTec.Interface.IField BuildField(FieldNode node, int position)
  {
    WelriTec.Interface.IField field = null;
    string fieldName = string.Empty;
    bool skipFirst = false;
    FieldGroup group = null;
    if(node.GetResultParts().Count > 0)
      group = node.GetResultParts()[0] as FieldGroup;
    if(group != null && group.GetItems()[0] is string)
    {
      skipFirst = true;
      fieldName = group.GetItems()[0].ToString();
    }
    field = CreateField(fieldName, node.GetFieldType(), position);
    (field as WelriTec.Fields.Field).Code = node.GetCode();
    // Code parts are inserted in front of the separator that CreateField placed, so they fall
    // between the field start and the separator.
    int index = GetCurrentParagraph().Items.IndexOf((field as WelriTec.Fields.Field).Separator);
    // The code part at index 0 is never inserted, here or in BuildIfField.
    for(int partIndex = 1; partIndex < node.GetCodeParts().Count; partIndex++)
    {
      object part = node.GetCodeParts()[partIndex];
      if(part is string)
      {
        WelriTec.Fields.TextRange text = new WelriTec.Fields.TextRange(document);
        text.Text = part.ToString();
        InsertItem(index, text);
      }
      else if(part is FieldNode)
      {
        // A nested field inserts a variable number of items, so the paragraph's item count is
        // compared before and after the call to move index past all of them.
        int countBefore = GetCurrentParagraph().Items.Count;
        BuildField(part as FieldNode, index);
        // The minus one offsets the index++ below. For example, a nested field that adds start,
        // separator, text and end (4 items) gives index += 3, then +1, which is 4 past. A nested
        // merge field adds only its start (1 item), giving += 0, then +1.
        index += GetCurrentParagraph().Items.Count - countBefore - 1;
      }
      else
      {
        InsertItem(index, part as WelriTec.Interface.IDocumentObject);
      }
      index++;
    }
    // Remaining result items are placed just before the end mark, after any result text
    // CreateField inserted.
    index = GetCurrentParagraph().Items.IndexOf((field as WelriTec.Fields.Field).End);
    for(int itemIndex = 0; group != null && itemIndex < group.GetItems().Count; itemIndex++)
    {
      if(skipFirst)
      {
        skipFirst = false;
        continue;
      }
      object item = group.GetItems()[itemIndex];
      if(item is string)
      {
        WelriTec.Fields.TextRange textRange = new WelriTec.Fields.TextRange(document);
        textRange.Text = item.ToString();
        InsertItem(index, textRange);
      }
      else
      {
        InsertItem(index, item as WelriTec.Interface.IDocumentObject);
      }
      index++;
    }
    return field;
  }

  /// <summary>
  /// Builds an IF field by appending everything at the end of the current paragraph, in order: the
  /// field, then code parts from index 1, then a separator, the result parts and the end mark.
  /// Nested fields are built with BuildField at the current item count, so they also append.
  /// </summary>
  private WelriTec.Interface.IField BuildIfField(FieldNode node)
  {
    WelriTec.Interface.IField field = new WelriTec.Fields.IfField(document);
    (field as WelriTec.Fields.Field).Code = node.GetCode();
    (field as WelriTec.Fields.Field).Type = node.GetFieldType();
    AppendItem(field);
    for(int partIndex = 1; partIndex < node.GetCodeParts().Count; partIndex++)
    {
      object part = node.GetCodeParts()[partIndex];
      if(part is string)
      {
        WelriTec.Fields.TextRange text = new WelriTec.Fields.TextRange(document);
        text.Text = part.ToString();
        AppendItem(text);
      }
      else if(part is FieldNode)
      {
        BuildField(part as FieldNode, GetCurrentParagraph().Items.Count);
      }
      else
      {
        AppendItem(part as WelriTec.Interface.IDocumentObject);
      }
    }
    for(int resultIndex = 0; resultIndex < node.GetResultParts().Count; resultIndex++)
    {
      // The separator is added only once, before the first result part. A node with no result
      // parts gets a field start and an end mark with no separator.
      if(resultIndex == 0)
      {
        WelriTec.Fields.FieldMark separator = new WelriTec.Fields.FieldMark(document, WelriTec.Documents.FieldMarkType.FieldSeparator);
        AppendItem(separator);
        (field as WelriTec.Fields.Field).Separator = separator;
      }
      FieldGroup group = node.GetResultParts()[resultIndex] as FieldGroup;
      // A result part that is not a FieldGroup is built as a nested field.
      if(group == null)
      {
        BuildField(node.GetResultParts()[resultIndex] as FieldNode, GetCurrentParagraph().Items.Count);
        continue;
      }
      for(int itemIndex = 0; itemIndex < group.GetItems().Count; itemIndex++)
      {
        object item = group.GetItems()[itemIndex];
        if(item is string)
        {
          WelriTec.Fields.TextRange textRange = new WelriTec.Fields.TextRange(document);
          textRange.Text = item.ToString();
          AppendItem(textRange);
        }
        else
        {
          AppendItem(item as WelriTec.Interface.IDocumentObject);
        }
      }
    }
    WelriTec.Fields.FieldMark end = new WelriTec.Fields.FieldMark(document, WelriTec.Documents.FieldMarkType.FieldEnd);
    AppendItem(end);
    (field as WelriTec.Fields.Field).End = end;
    return field;
  }

  /// <summary>
  /// Inserts a field's marks and text as consecutive items starting at position, with position
  /// incremented after each insert. A null fieldText throws ArgumentNullException. Merge and Next
  /// fields get only the field item. Sequence fields get field, separator and end. All other types
  /// also get a text range holding fieldText between the separator and the end.
  /// </summary>
  private WelriTec.Interface.IField CreateField(string fieldText, WelriTec.FieldType fieldType, int position)
  {
    int key = 14;
    WelriTec.Interface.IField field = null;
    if(fieldText == null)
      throw new System.ArgumentNullException(WelriTec.BookmarkStart.DecodeString(@"B \zŸA ºÑ%]à 2ó\ ÉÏ!]Þ´]Ö'M(A ± egA& Ïý/\Ý)M- Ó#vÅ*@{¸", key));
    if(fieldType == WelriTec.FieldType.FieldMergeField)
    {
      WelriTec.Fields.MergeField mergeField = new WelriTec.Fields.MergeField(document);
      mergeField.FieldName = fieldText;
      field = mergeField;
    }
    else if(fieldType == WelriTec.FieldType.FieldSequence)
    {
      field = new WelriTec.Fields.SequenceField(document);
    }
    else
    {
      field = new WelriTec.Fields.Field(document);
    }
    field.Type = fieldType;
    if(field.Type == WelriTec.FieldType.FieldFormula)
    {
      fieldText = fieldText.Replace(WelriTec.BookmarkStart.DecodeString("", key), string.Empty);
      fieldText = fieldText.Replace(WelriTec.BookmarkStart.DecodeString("", key), string.Empty);
      fieldText = fieldText.Replace(WelriTec.BookmarkStart.DecodeString("", key), string.Empty);
    }
    // Text without a space, and every index field, is stored unchanged as the field value. Other
    // text is stored between two decoded strings.
    if(fieldText.IndexOf(' ') == -1 || field.Type == WelriTec.FieldType.FieldIndex)
      (field as WelriTec.Fields.Field).m_fieldValue = fieldText;
    else
      (field as WelriTec.Fields.Field).m_fieldValue = string.Concat(WelriTec.BookmarkStart.DecodeString("", key), fieldText, WelriTec.BookmarkStart.DecodeString("", key));
    // Document variable fields get a fixed decoded formatting string.
    if(fieldType == WelriTec.FieldType.FieldDocVariable)
      (field as WelriTec.Fields.Field).m_formattingString = WelriTec.BookmarkStart.DecodeString(@" B""!ʱÈ%çA ûÄÅÌÕÔç'u`¾ê id¨Ìx]¤¢ != «í s±Â\t8®Ïp[p¸Âqs±Â\t,£Pë:  ", key);
    InsertItem(position++, field);
    if(field.Type != WelriTec.FieldType.FieldMergeField && field.Type != WelriTec.FieldType.FieldNext)
    {
      WelriTec.Fields.FieldMark separator = new WelriTec.Fields.FieldMark(document, WelriTec.Documents.FieldMarkType.FieldSeparator);
      InsertItem(position++, separator);
      (field as WelriTec.Fields.Field).Separator = separator;
    }
    // Merge and Next fields return here, with no separator, text or end mark.
    if(fieldType == WelriTec.FieldType.FieldMergeField || fieldType == WelriTec.FieldType.FieldNext)
      return field;
    if(fieldType != WelriTec.FieldType.FieldSequence)
    {
      WelriTec.Fields.TextRange textRange = new WelriTec.Fields.TextRange(document);
      textRange.Text = fieldText;
      InsertItem(position++, textRange);
      // Hyperlink result text is shown in blue with a single underline.
      if(fieldType == WelriTec.FieldType.FieldHyperlink)
      {
        textRange.CharacterFormat.SetTextColor(System.Drawing.Color.Blue);
        textRange.CharacterFormat.UnderlineStyle = WelriTec.Documents.UnderlineStyle.Single;
      }
    }
    WelriTec.Fields.FieldMark end = new WelriTec.Fields.FieldMark(document, WelriTec.Documents.FieldMarkType.FieldEnd);
    InsertItem(position++, end);
    (field as WelriTec.Fields.Field).End = end;
    return field;
  }
}
