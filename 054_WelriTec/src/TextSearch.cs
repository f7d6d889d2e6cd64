/*
 * Helpers for searching document text. BuildPattern turns literal search text into a regex,
 * optionally case-insensitive and bounded by the word-start and word-end lookarounds, and
 * IsEmptyPattern recognises regexes that have nothing to match. FindInParagraph and
 * FindInInlineContent find the TextRange item that reaches a character position. CollectBodies
 * gathers the text bodies inside comments, footnotes, text boxes and shape groups so they can be
 * searched too.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal class TextSearch {

  // Summary:
  //     Matches the start of a word: the beginning of the text, a non-word character or a tab before it.
  internal const String WordStartPattern = @"(?<=^|\W|\t)";
  
  // Summary:
  //     Matches the end of a word: the end of the text, a non-word character or a tab after it.
  internal const String WordEndPattern = @"(?=$|\W|\t)";
  
  // Summary:
  //     Matches the boundaries on both sides of a word.
  internal const String WholeWordPattern = @"(?<=^|\W|\t)(?=$|\W|\t)";

  internal static Boolean IsEmptyPattern(
      Regex regex) {
    // True for an empty pattern, or for one that is only the anchored pair of word-boundary
    // lookarounds with no text between them.
    string pattern = regex.ToString();
    return pattern.Length != 0 ? pattern == @"^(?<=^|\W|\t)(?=$|\W|\t)$" : true;
  }

  internal static Regex BuildPattern(
      string text,
      bool matchCase,
      bool wholeWord) {
    // Escaping makes regex metacharacters in the search text match literally, so "a.b" matches
    // only "a.b" and not "axb".
    text = Regex.Escape(text);
    if (wholeWord) {
      text = @"(?<=^|\W|\t)" + text + @"(?=$|\W|\t)";
    }
    return new Regex(
      text,
      matchCase
        ? RegexOptions.None
        : RegexOptions.IgnoreCase);
  }

  /// <summary>
  /// Returns the index of the first TextRange whose end (StartPos plus TextLength) is at or past
  /// position, skipping items that are not TextRange. With ranges 0-5 and 5-9, position 5 gives
  /// index 0 because the test is inclusive, and position 7 gives index 1. If no range qualifies,
  /// the result is 0.
  /// </summary>
  internal static int FindInParagraph(
      Paragraph paragraph,
      int position,
      out TextRange textRange) {
    textRange = null;
    int result = 0, index = 0, count = paragraph.Items.Count;
    for (; index < count; index++) {
      textRange = paragraph[index] as TextRange;
      if (textRange == null) {
        continue;
      }
      if (textRange.StartPos + textRange.TextLength >= position) {
        result = index;
        break;
      }
    }
    return result;
  }

  /// <summary>
  /// Runs the same search as FindInParagraph over the items of an inline content control.
  /// </summary>
  internal static int FindInInlineContent(
      SDTInlineContent content,
      int position,
      out TextRange textRange) {
    textRange = null;
    int result = 0, index = 0, count = content.Items.Count;
    for (; index < count; index++) {
      textRange = content[index] as TextRange;
      if (textRange == null) {
        continue;
      }
      if (textRange.StartPos + textRange.TextLength >= position) {
        result = index;
        break;
      }
    }
    return result;
  }

  /// <summary>
  /// Returns an empty list for any other object type, or when the group or wrapper holds no text
  /// boxes.
  /// </summary>
  internal static List<Body> CollectBodies(
      ParagraphBase item) {
    List<Body> bodies = new List<Body>();
    DocumentObjectType type = item.DocumentObjectType;
    // Shapes are handled before the switch and return at once. Only a ShapeGroup2 adds bodies, one
    // for each TextBox in ewg().
    if (type == DocumentObjectType.Shape) {
      ShapeGroup2 group = item as ShapeGroup2;
      if (group != null && group.ewg() != null && group.ewg().Count > 0) {
        foreach (TextBox textBox in group.ewg()) {
          bodies.Add(textBox.Body);
        }
      }
      return bodies;
    }
    switch (type) {
      case DocumentObjectType.Comment:
        bodies.Add(((Comment) item).Body);
        break;
      case DocumentObjectType.Footnote:
        bodies.Add(((Footnote) item).TextBody);
        break;
      case DocumentObjectType.TextBox:
        bodies.Add(((TextBox) item).Body);
        break;
      case DocumentObjectType.XmlParaItem:
        ContentWrapper wrapper = item as ContentWrapper;
        if (wrapper != null && wrapper.umz() != null) {
          ShapeGroup2 content = wrapper.umz() as ShapeGroup2;
          if (content != null && content.ewg() != null && content.ewg().Count > 0) {
            foreach (TextBox textBox in content.ewg()) {
              bodies.Add(textBox.Body);
            }
          }
        }
        break;
    }
    return bodies;
  }
}
