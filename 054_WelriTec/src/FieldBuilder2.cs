/*
 * Reads a table-of-contents or index field from an RTF token stream into the target document.
 * InsertTocSection picks the field type from the current token's name. It may push a cloned
 * section onto the reader's state stack, then hands off to ReadFieldContent. ReadFieldContent
 * walks tokens until the field's group closes, sends entries through ReadEntry, and appends a
 * field-end mark. The reader's ListInfo object is the shared state: InsertTocSection replaces it,
 * and the option and entry readers fill and query it.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using System.Collections.Generic;

internal static class FieldBuilder2
{
  /// <summary>
  /// Returns false for a field name it does not recognise, after still reading that field's
  /// content. Returns true once a TOC or index field has been read.
  /// </summary>
  internal static bool InsertTocSection(RtfDocumentReader A_0, DocumentObject A_1, SectionInfo A_2)
  {
    WelriTec.Section section = (WelriTec.Section) null;
    FieldResult fieldResult = (FieldResult) null;
    // A new ListInfo per field keeps option values from an earlier field out of this one.
    A_0.ListInfo = new ParagraphBreak();
    A_0.ListInfo.ᜄ(A_0.CurrentToken.ᜭ());
    A_0.ListInfo.ᜁ(string.Format(BookmarkStart.b("", 0), (object) A_0.ListInfo.ᜆ()));
    string fieldName = A_0.ListInfo.ᜆ();
    if (fieldName == BookmarkStart.b("", 0))
    {
      A_0.ListInfo.ᜀ(FieldType.FieldTOC);
      A_0.ListInfo.ᜀ(BookmarkStart.b("", 0));
    }
    else if (fieldName == BookmarkStart.b("", 0))
    {
      A_0.ListInfo.ᜀ(FieldType.FieldIndex);
      A_0.ListInfo.ᜀ(BookmarkStart.b("", 0));
    }
    else
    {
      // An unrecognised field is still consumed, so the cursor ends past its group.
      A_0.ListInfo.ᜀ(true);
      FieldBuilder2.ReadFieldContent(A_0, A_1);
      return false;
    }
    NodeCursor token = A_0.CurrentToken;
    A_0.ListInfo.ᜅ(token.ᜀ(BookmarkStart.b("", 0), (string) null));
    // When this option has a value, a copy of the current section set to NoBreak is pushed as the
    // reader's state while the field content is read.
    if (CommonHelper.IsNotNullOrEmpty(A_0.ListInfo.ᜈ()))
    {
      section = A_2.Section.Clone();
      section.SectPr.ᜀ(SectionBreakType.NoBreak);
      fieldResult = (FieldResult) A_0.StyleTable.ᜀ(A_0.ListInfo.ᜈ(), BookmarkStart.b("", 0), A_0.IsFieldResult);
      if (fieldResult != null && fieldResult.ᜂ() != null)
      {
        SectionFormat sectionFormat = (SectionFormat) section.SectPr.Clone();
        ((FormatBase) sectionFormat).ᜀ((FormatBase) section.SectPr);
      }
      A_0.StateStack.Push((object) section);
      A_0.IsHeaderPart = true;
    }
    FieldBuilder2.ReadFieldContent(A_0, A_1);
    FieldBuilder2.ProcessIndexFields(A_0);
    if (A_1 == null)
      A_1 = A_0.TargetDocument.LastSection.Body;
    List<DocumentObject> childElements = A_1.GetChildElements(DocumentObjectType.Paragraph, false);
    if (childElements.Count == 0)
      new WelriTec.Documents.Paragraph(A_0.TargetDocument);
    else
      _ = (WelriTec.Documents.Paragraph) childElements[childElements.Count - 1];
    // Uses the same condition as the push so that the state stack stays balanced.
    if (CommonHelper.IsNotNullOrEmpty(A_0.ListInfo.ᜈ()))
    {
      A_0.HasRowEnd = true;
      A_0.StateStack.Pop();
    }
    return true;
  }

  internal static void ProcessIndexFields(RtfDocumentReader A_0)
  {
    NodeCursor token = A_0.CurrentToken;
    // Consumes option tokens one by one. Options other than the two compared here are passed over
    // without effect.
    while (token.ᜧ())
    {
      string strOption = token.ᜭ();
      if (strOption == BookmarkStart.b("", 10))
        A_0.ListInfo.ᜃ(token.ᜪ());
      else if (strOption == BookmarkStart.b("", 10))
        A_0.ListInfo.ᜅ(token.ᜪ());
    }
  }

  private static void ReadFieldContent(RtfDocumentReader A_0, DocumentObject A_1)
  {
    NodeCursor token = A_0.CurrentToken;
    // Loops while the cursor is inside the group named by ListInfo. Any token that is neither an
    // entry nor a section is stepped over singly.
    while (token.ᜃ(A_0.ListInfo.ᜆ()))
    {
      if (token.ᜭ() == A_0.ListInfo.ᜇ())
        FieldBuilder2.ReadEntry(A_0, A_1);
      else if (token.ᜭ() == BookmarkStart.b("", 8))
        sprᾏ.InsertSection(A_0, BookmarkStart.b("", 8), A_1);
      else
        token.ᜂ();
    }
    A_0.CurrentToken = A_0.CurrentToken.ᜀ(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
    SectionInfo sectionState = sprᾏ.GetCurrentSectionState(A_0);
    A_1 = sprᾏ.ᜀ(A_0, sectionState, A_1);
    // The end mark is linked to the current field only if one exists, but it is always placed in
    // the document.
    FieldMark fieldEnd = new FieldMark((WelriTec.Interface.IDocument) A_0.TargetDocument, new CharacterFormat((WelriTec.Interface.IDocument) A_0.TargetDocument), FieldMarkType.FieldEnd);
    if (A_0.CurrentField != null)
      A_0.CurrentField.End = fieldEnd;
    WelriTec.Documents.Paragraph paragraph = (WelriTec.Documents.Paragraph) null;
    // If the container does not end with a paragraph, a new one is added first, so the end mark
    // always has a paragraph to sit in.
    if (A_1.LastChild is WelriTec.Documents.Paragraph)
    {
      paragraph = A_1.LastChild as WelriTec.Documents.Paragraph;
    }
    else
    {
      A_1.ᜀ((WelriTec.Interface.IDocumentObject) new WelriTec.Documents.Paragraph(A_0.TargetDocument));
      paragraph = A_1.LastChild as WelriTec.Documents.Paragraph;
    }
    ((DocumentObject) paragraph).ᜀ((WelriTec.Interface.IDocumentObject) fieldEnd);
  }

  /// <summary>
  /// Options come first, so the cursor has passed them when the entry body group is tested.
  /// </summary>
  private static void ReadEntry(RtfDocumentReader A_0, DocumentObject A_1)
  {
    FieldBuilder2.ReadEntryOptions(A_0);
    FieldBuilder2.ReadEntryBody(A_0, A_1);
  }

  private static void ReadEntryOptions(RtfDocumentReader A_0)
  {
    NodeCursor token = A_0.CurrentToken;
    while (token.ᜧ())
    {
      string strOption = token.ᜭ();
      if (strOption == BookmarkStart.b("", 14))
      {
        // The integer parsed from the option value is stored, and then formatted together with the
        // raw value text.
        A_0.ListInfo.ᜀ(sprẬ.ParseIntFromFloat(token.ᜪ()));
        A_0.ListInfo.ᜀ(string.Format(BookmarkStart.b("", 14), (object) A_0.ListInfo.ᜁ(), (object) token.ᜪ()));
      }
    }
  }

  private static void ReadEntryBody(RtfDocumentReader A_0, DocumentObject A_1)
  {
    NodeCursor test = A_0.CurrentToken;
    // Returns without moving the cursor when it is not at the entry group.
    if (!test.ᜃ(A_0.ListInfo.ᜇ()))
      return;
    if (test.ᜭ() == BookmarkStart.b("", 14))
      FieldBuilder2.SkipKeywordGroup(A_0, A_1);
    else if (test.ᜭ() == A_0.ListInfo.ᜄ())
      FieldBuilder2.SkipNestedGroup(A_0, A_1);
    else if (test.ᜭ() == BookmarkStart.b("", 14))
      FieldBuilder2.SkipTextGroup(A_0, A_1);
    else
      test.ᜂ();
  }

  /// <summary>
  /// Advances the cursor by one token. The container argument is not used.
  /// </summary>
  private static void SkipKeywordGroup(RtfDocumentReader A_0, DocumentObject A_1)
  {
    A_0.CurrentToken.ᜂ();
  }

  private static void SkipNestedGroup(RtfDocumentReader A_0, DocumentObject A_1)
  {
    A_0.CurrentToken.ᜂ();
  }

  private static void SkipTextGroup(RtfDocumentReader A_0, DocumentObject A_1)
  {
    A_0.CurrentToken.ᜂ();
  }
}
