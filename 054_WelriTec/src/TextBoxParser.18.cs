/*
 * Closes, rebuilds and reads fields while paragraph items are parsed from XML. BeginField and
 * ProcessFieldItems bracket a field through the shared fieldBegun and currentFieldCharType state,
 * and ProcessFieldItems appends the end mark. For a field of unknown type, ProcessFieldItems swaps
 * in a replacement that CreateField builds from the collected code. Include-picture codes are
 * split by a regex into merge fields and text runs inserted after the field. ReadFieldElements
 * turns a bookmarkStart subtree into a form field and pushes it on the field stack, which
 * ProcessFieldItems later pops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class TextBoxParser : IDisposable
{
  /// <summary>
  /// Finishes the open field. The target is the field CurrentField returns, or else the
  /// collection's last item. A merge field target gets no end mark at all.
  /// </summary>
  private void ProcessFieldItems(ParagraphItemCollection items)
  {
    fieldBegun = false;
    currentFieldCharType = FieldCharType.End;
    ParagraphBase lastItem = items.LastItem as ParagraphBase;
    if (CurrentField() != null)
      lastItem = CurrentField();

    if (!(lastItem is MergeField))
    {
      // A page or page-count field that is still the last item has no result yet. A separator and
      // an empty run carrying the field's character format are added first, so the field ends with
      // an empty result.
      if (CurrentField() != null && items.Count > 0 && CurrentField() == items.LastItem
          && (CurrentField().Type == FieldType.FieldNumPages || CurrentField().Type == FieldType.FieldPage))
      {
        FieldMark separator = new FieldMark(document, FieldMarkType.FieldSeparator);
        AddParagraphItem(separator, items);
        if (lastItem is Field)
          ((Field) lastItem).Separator = separator;
        TextRange emptyText = new TextRange(document);
        emptyText.Text = string.Empty;
        emptyText.ApplyCharacterFormat(CurrentField().CharacterFormat);
        AddParagraphItem(emptyText, items);
      }

      FieldMark fieldEnd = new FieldMark(document, FieldMarkType.FieldEnd);
      AddParagraphItem(fieldEnd, items);
      if (lastItem is Field)
      {
        Field field = (Field) lastItem;
        field.End = fieldEnd;
        // Unknown-type fields are replaced in place. The code is read back from the paragraph,
        // CreateField picks the subclass, and the format and lock state are copied over.
        if (field.Type == FieldType.FieldUnknown)
        {
          Paragraph paragraph = field.OwnerParagraph;
          if (paragraph != null)
          {
            string fieldCode = field.ol(paragraph);
            Field newField = CreateField(fieldCode);
            newField.CharacterFormat.jdf(field.CharacterFormat);
            newField.IsLocked = field.IsLocked;
            int fieldIndex = paragraph.Items.IndexOf(field);
            if (newField is MergeField)
            {
              newField.ParseFieldCode(fieldCode);
              int endIndex = paragraph.Items.IndexOf(fieldEnd);
              string resultText = string.Empty;
              bool inResult = false;
              List<DocumentObject> removedItems = new List<DocumentObject>();
              // Walks from the item after the field up to and including the new end mark. Every
              // item except bookmark starts and ends is queued for removal. Runs are concatenated
              // only while the last mark seen has the default mark type, so runs "Jo" and "hn"
              // after such a mark give "John".
              for (int index = fieldIndex + 1; index <= endIndex; index++)
              {
                DocumentObject item = paragraph.Items[index];
                if (item.DocumentObjectType != DocumentObjectType.BookmarkEnd
                    && item.DocumentObjectType != DocumentObjectType.BookmarkStart)
                  removedItems.Add(item);
                if (item is FieldMark)
                  inResult = ((FieldMark) item).Type == default(FieldMarkType);
                if (item is TextRange && inResult)
                  resultText += ((TextRange) item).Text;
              }
              // Removal happens after the walk, so the indices used during the walk stay valid.
              // Nested Field items go through cko and everything else through Remove.
              foreach (DocumentObject item in removedItems)
              {
                if (item is Field)
                  paragraph.Items.cko((IDocumentObject) item);
                else
                  paragraph.Items.Remove(item);
              }
              // Only non-empty collected text overwrites the merge field's text.
              if (!string.IsNullOrEmpty(resultText))
                ((MergeField) newField).Text = resultText;
              removedItems.Clear();
            }
            else
            {
              // A replacement that is not a merge field takes over the old code, end mark and
              // separator, so the marks already in the paragraph stay linked to it.
              newField.Code = field.Code;
              newField.End = field.End;
              if (field.Separator != null)
                newField.Separator = field.Separator;
            }
            // Removing at fieldIndex and inserting at the same index keeps the replacement where
            // the old field stood.
            paragraph.Items.cko(fieldIndex);
            paragraph.Items.Insert(fieldIndex, newField);
          }
        }
        else if (field.Type == FieldType.FieldIncludePicture)
        {
          // document.bdt is switched off only around the call to pi and then restored, so the
          // change does not outlast reading the code.
          bool savedFlag = document.bdt;
          document.bdt = false;
          string code = field.pi();
          document.bdt = savedFlag;
          Regex regex = new Regex(WelriTec.BookmarkStart.b("", 9));
          string leadingCode = string.Empty;
          // insertIndex starts just after the field and moves forward with each insertion, so
          // merge fields and runs appear in match order.
          int insertIndex = items.IndexOf(field) + 1;
          IEnumerator matches = regex.Matches(code).GetEnumerator();
          try
          {
            while (matches.MoveNext())
            {
              Match match = (Match) matches.Current;
              // leadingCode is set only once, from the text before the first match, and becomes
              // the field's own code.
              if (string.IsNullOrEmpty(leadingCode))
                leadingCode = code.Substring(0, match.Index);
              if (match.Value.Contains(WelriTec.BookmarkStart.b("", 9)))
              {
                MergeField mergeField = new MergeField(document);
                mergeField.Type = FieldType.FieldMergeField;
                // Braces are trimmed, everything from the first backslash switch is dropped, and
                // the rest is trimmed. For example, "{ Name \* Upper }" becomes "Name".
                mergeField.Code = match.Value.TrimStart('{').TrimEnd('}').Split('\\')[0].Trim();
                mergeField.ParseFieldCode(mergeField.Code);
                items.Insert(insertIndex, mergeField);
                insertIndex++;
              }
              TextRange trailingText = new TextRange(document);
              trailingText.Text = code.Substring(match.Index + match.Length);
              // The text after the match is inserted only when it does not itself contain the
              // string tested above.
              if (!trailingText.Text.Contains(WelriTec.BookmarkStart.b("", 9)))
              {
                items.Insert(insertIndex, trailingText);
                insertIndex++;
              }
              field.Code = leadingCode;
              items.IndexOf(field.Separator);
              // Text runs past the insertion point are removed and other items are stepped over.
              // The scan stops at a mark of the default type.
              for (int position = insertIndex + 1; position < items.Count; position++)
              {
                DocumentObject next = items[insertIndex + 1];
                if (next is TextRange)
                  items.Remove(next);
                else if (next is FieldMark && ((FieldMark) next).Type == default(FieldMarkType))
                  break;
                else
                  insertIndex++;
              }
            }
          }
          finally
          {
            // Disposes the enumerator when it supports it, as a foreach loop would.
            IDisposable disposable = matches as IDisposable;
            if (disposable != null)
              disposable.Dispose();
          }
        }
      }
      // Clears the pending format so it does not carry over to items read later.
      characterFormat = null;
    }

    // Pops the innermost stacked field and parses its code from pj. Date and time fields also get
    // pc.
    if (fieldStack != null && fieldStack.Count > 0)
    {
      Field stackedField = fieldStack.Pop();
      stackedField.ParseFieldCode(stackedField.pj());
      if (stackedField.Type == FieldType.FieldDate || stackedField.Type == FieldType.FieldTime)
        stackedField.pc();
    }
    // The state ends as Unknown, replacing the End value set at the start.
    currentFieldCharType = FieldCharType.Unknown;
  }

  /// <summary>
  /// Marks a field as open so the following items are treated as part of it.
  /// </summary>
  private void BeginField()
  {
    fieldBegun = true;
    currentFieldCharType = FieldCharType.Begin;
  }

  /// <summary>
  /// Gets the type from vkb on the trimmed code. Form types reuse the current field if there is
  /// one, otherwise they are chosen by the upper-cased code. The untrimmed code is appended to
  /// Code, and form fields keep their own Type.
  /// </summary>
  private Field CreateField(string fieldCode)
  {
    Field field = null;
    string code = fieldCode.Trim();
    FieldType fieldType = FieldTypeNames.vkb(code);
    if (fieldType > FieldType.FieldMergeField)
    {
      if (fieldType == FieldType.FieldFormTextInput || fieldType == FieldType.FieldFormCheckBox
          || fieldType == FieldType.FieldFormDropDown)
      {
        if (CurrentField() != null)
        {
          field = CurrentField();
        }
        else
        {
          string upperCode = code.ToUpper();
          if (upperCode == WelriTec.BookmarkStart.b("", 2) || upperCode == WelriTec.BookmarkStart.b("", 2))
            field = new TextFormField(document);
          else if (upperCode == WelriTec.BookmarkStart.b("", 2) || upperCode == WelriTec.BookmarkStart.b("", 2))
            field = new DropDownFormField(document);
          else if (upperCode == WelriTec.BookmarkStart.b("", 2) || upperCode == WelriTec.BookmarkStart.b("", 2))
            field = new CheckBoxFormField(document);
        }
      }
      else
      {
        field = new Field(document);
      }
    }
    else if (fieldType == FieldType.FieldIf)
    {
      field = new IfField(document);
    }
    else if (fieldType == FieldType.FieldMergeField)
    {
      field = new MergeField(document);
    }
    else
    {
      field = new Field(document);
    }
    field.Code += fieldCode;
    if (!(field is FormField))
      field.Type = fieldType;
    return field;
  }

  /// <summary>
  /// Adds an end mark only when the item's previous sibling is a field mark. The count is taken
  /// before the append.
  /// </summary>
  private void AppendFieldEnd(ParagraphBase item, ParagraphItemCollection items)
  {
    int count = items.Count;
    if (!(item.PreviousSibling is FieldMark))
      return;
    FieldMark fieldMark = new FieldMark(document, FieldMarkType.FieldEnd);
    AppendParagraphItem(fieldMark, items);
    ((Field) items[count - 3]).End = fieldMark;
  }

  /// <summary>
  /// Returns at once for empty elements, and otherwise reads until a node with the starting
  /// element's local name. A form field is appended to items only when they belong to a paragraph;
  /// it is pushed on the stack either way.
  /// </summary>
  private void ReadFieldElements(XmlReader reader, ParagraphItemCollection items)
  {
    if (reader.IsEmptyElement)
      return;
    reader.MoveToContent();
    string elementName = reader.LocalName;
    reader.Read();
    SkipWhitespace(reader);
    while (reader.LocalName != elementName)
    {
      if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "bookmarkStart" && !reader.IsEmptyElement)
      {
        Stream description = CopyNodeToStream(reader);
        FormField formField = CreateFormField(description);
        FieldStack().Push(formField);
        // The copied subtree is read twice, first by CreateFormField and then by ReadFormField, so
        // the stream is rewound to its start in between.
        description.Position = 0L;
        XmlReader xmlReader = DocumentIoHelpers.CreateXmlReader(description);
        ReadFormField(xmlReader, formField);
        // A pending character format is applied to the new form field and then cleared, so it is
        // used once.
        if (characterFormat != null)
          formField.ApplyCharacterFormat(characterFormat);
        characterFormat = null;
        if (items.OwnerBase is Paragraph)
          AppendParagraphItem(formField, items);
      }
      if (reader.NodeType == XmlNodeType.Whitespace)
        SkipWhitespace(reader);
    }
  }
}
