/*
 * Helpers for searching a document model: they build search regular expressions, map a character
 * position to the item containing it, and collect the text bodies nested in shapes, text boxes,
 * comments and footnotes. BuildPattern escapes the search text so it matches literally and can
 * wrap it in the word-boundary lookarounds declared as constants. The Find methods scan items in
 * order and return the index of the first item whose end offset reaches the position.
 * GetTextBoxBodies lets a caller descend into embedded bodies so they can be searched too.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal class TextFinder
{

/// <summary>
/// A match may start only at the beginning of the text or right after a non-word character or tab.
/// </summary>
internal const string LeadingWordBoundary = "(?<=^|\\W|\\t)";

internal const string TrailingWordBoundary = "(?=$|\\W|\\t)";

/// <summary>
/// Both lookarounds with nothing between them, so this matches a zero-width position.
/// </summary>
internal const string WordBoundary = "(?<=^|\\W|\\t)(?=$|\\W|\\t)";
/// <summary>
/// Returns true only when the regex source text is empty; a non-empty pattern can never equal "".
/// </summary>
internal static bool IsEmptyPattern(Regex regex)
{
string text = regex.ToString();
if (text.Length > 0)
{
return text == "";
}
return true;
}
internal static Regex BuildPattern(string pattern, bool caseSensitive, bool wholeWord)
{
// Escaping makes metacharacters literal: "a.b" becomes "a\.b" and matches only that text, not
// "axb".
pattern = Regex.Escape(pattern);
if (wholeWord)
{
// With wholeWord, "cat" matches in "a cat." but not in "catalog", because the following "a" is a
// word character.
pattern = "(?<=^|\\W|\\t)" + pattern + "(?=$|\\W|\\t)";
}
return new Regex(pattern, caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase);
}
/// <summary>
/// Example: ranges at StartPos 0 with length 5 and at StartPos 5 with length 3; position 6 skips
/// the first (end 5) and returns index 1, while position 5 returns index 0, so a position exactly
/// at a run's end resolves to that run.
/// </summary>
internal static int FindTextRangeAt(Paragraph paragraph, int position, out TextRange textRange)
{
// If no range qualifies, the method returns 0 and textRange holds the last item cast to TextRange,
// which may be null.
textRange = null;
int index = 0;
for (int i = 0; i < paragraph.Items.Count; i++)
{
textRange = paragraph[i] as TextRange;
if (textRange != null && textRange.StartPos + textRange.TextLength >= position)
{
index = i;
break;
}
}
return index;
}
internal static int FindItemAt(Paragraph paragraph, int position, out ParagraphBase item)
{
item = null;
int index = 0;
for (int i = 0; i < paragraph.Items.Count; i++)
{
item = paragraph[i] as TextRange;
// A Break counts as one character, so it is chosen when the position is at most its StartPos plus
// 1; other non-text items are skipped.
if (paragraph[i] is Break)
{
if (((Break)paragraph[i]).StartPos + 1 >= position)
{
index = i;
item = paragraph[i];
break;
}
}
else if (item != null && item.StartPos + ((TextRange)item).TextLength >= position)
{
index = i;
break;
}
}
return index;
}
/// <summary>
/// Applies the same end-offset rule as FindTextRangeAt to the items of an inline content control.
/// </summary>
internal static int FindTextRangeInSdt(SDTInlineContent content, int position, out TextRange textRange)
{
textRange = null;
int index = 0;
for (int i = 0; i < content.Items.Count; i++)
{
textRange = content[i] as TextRange;
if (textRange != null && textRange.StartPos + textRange.TextLength >= position)
{
index = i;
break;
}
}
return index;
}
/// <summary>
/// Returns an empty list for any object type not handled below.
/// </summary>
internal static List<Body> GetTextBoxBodies(ParagraphBase item)
{
List<Body> list = new List<Body>();
switch (item.DocumentObjectType)
{
case DocumentObjectType.Shape:
{
ShapeObject shapeObject = item as ShapeObject;
if (shapeObject != null)
{
// A non-empty text collection takes precedence; the internal text box is used only when that
// collection is missing or empty.
if (shapeObject.AutoShapeTextCollection != null && shapeObject.AutoShapeTextCollection.Count > 0)
{
foreach (TextBox textBoxItem in shapeObject.AutoShapeTextCollection)
{
list.Add(textBoxItem.Body);
}
}
else if (shapeObject.HasInternalTextbox)
{
list.Add(shapeObject.InternerTextbox.Body);
}
}
break;
}
case DocumentObjectType.TextBox:
{
TextBox textBox = (TextBox)item;
list.Add(textBox.Body);
break;
}
case DocumentObjectType.Comment:
{
Comment comment = (Comment)item;
list.Add(comment.Body);
break;
}
case DocumentObjectType.Footnote:
{
Footnote footnote = (Footnote)item;
list.Add(footnote.TextBody);
break;
}
case DocumentObjectType.XmlParaItem:
{
// Contributes bodies only when the item is a ShapeWrapper whose yno() result is a ShapeObject;
// that shape then follows the same rule as the Shape case.
ShapeWrapper wrapper = item as ShapeWrapper;
if (wrapper != null && wrapper.yno() != null)
{
ShapeObject innerShape = wrapper.yno() as ShapeObject;
if (innerShape != null)
{
if (innerShape.AutoShapeTextCollection != null && innerShape.AutoShapeTextCollection.Count > 0)
{
foreach (TextBox textBoxItem in innerShape.AutoShapeTextCollection)
{
list.Add(textBoxItem.Body);
}
}
else if (innerShape.HasInternalTextbox)
{
list.Add(innerShape.InternerTextbox.Body);
}
}
}
break;
}
}
return list;
}
}
