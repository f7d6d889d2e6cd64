/*
 * Helpers for text search over a document model: they build regular expressions from literal text,
 * test for an empty pattern, find the text range at or past a character position, and gather the
 * text bodies nested inside an inline item. The methods share no state, and each can be called on
 * its own.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal class RegexHelper {
    /// <summary>
    /// Both branches return true exactly when the pattern text is empty.
    /// </summary>
    internal static bool IsEmptyPattern(Regex regex) {
        if ("" != regex.ToString()) return "" == regex.ToString();
        return true;
    }

    /// <summary>
    /// Zero-width lookbehind: a match may start only at the input start or after a non-word
    /// character or tab.
    /// </summary>
    internal const string WordStartPattern = "(?<=^|\\W|\\t)";
    internal const string WordEndPattern = "(?=$|\\W|\\t)";
    internal const string WordBoundaryPattern = "(?<=^|\\W|\\t)(?=$|\\W|\\t)";
    /// <summary>
    /// The text is escaped so it matches literally, and regex metacharacters in the search text are
    /// not read as syntax.
    /// </summary>
    internal static Regex CreatePattern(string text, bool caseSensitive, bool wholeWord) {
        text = Regex.Escape(text);
        if (wholeWord) text = "" + text + "";
        return new Regex(text, caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase);
    }

    internal static int FindTextRangeIndex(Paragraph paragraph, int position, out TextRange textRange) {
        textRange = null;
        int index = 0;
        int i = 0;
        int count = paragraph.Items.Count;
        // Skips items that are not text ranges, and ranges that end before the position. A range
        // ending exactly at the position is kept: with ranges at 0 length 5 and 5 length 3,
        // position 5 gives index 0 and position 6 gives index 1.
        while (i < count) {
            textRange = paragraph[i] as TextRange;
            if (textRange == null) {
                i++;
                continue;
            }

            if (textRange.StartPos + textRange.TextLength < position) {
                i++;
                continue;
            }

            index = i;
            break;
        }

        // If nothing qualifies, the result is 0 and textRange holds the last item cast, which may
        // be null.
        return index;
    }

    /// <summary>
    /// Does the same scan as the Paragraph overload, over inline content items.
    /// </summary>
    internal static int FindTextRangeIndex(SDTInlineContent content, int position, out TextRange textRange) {
        textRange = null;
        int index = 0;
        int i = 0;
        int count = content.Items.Count;
        while (i < count) {
            textRange = content[i] as TextRange;
            if (textRange == null) {
                i++;
                continue;
            }

            if (textRange.StartPos + textRange.TextLength < position) {
                i++;
                continue;
            }

            index = i;
            break;
        }

        return index;
    }

    internal static List<Body> CollectBodies(ParagraphBase item) {
        List<Body> bodies = new List<Body>();
        // Other object types yield an empty list. Shapes and XML drawing items may add one body
        // per text box.
        switch (item.DocumentObjectType) {
            case DocumentObjectType.Shape:
                ShapeItem shape = item as ShapeItem;
                if (shape != null && shape.GetTextBoxes() != null && shape.GetTextBoxes().Count > 0) {
                    foreach (TextBox textBox in shape.GetTextBoxes()) {
                        bodies.Add(textBox.Body);
                    }
                }
                break;
            case DocumentObjectType.Comment:
                bodies.Add(((Comment)item).Body);
                break;
            case DocumentObjectType.Footnote:
                bodies.Add(((Footnote)item).TextBody);
                break;
            case DocumentObjectType.TextBox:
                bodies.Add(((TextBox)item).Body);
                break;
            case DocumentObjectType.XmlParaItem:
                XmlParagraphItem2 xmlItem = item as XmlParagraphItem2;
                if (xmlItem != null && xmlItem.Drawing() != null) {
                    ShapeItem drawing = xmlItem.Drawing() as ShapeItem;
                    if (drawing != null && drawing.GetTextBoxes() != null && drawing.GetTextBoxes().Count > 0) {
                        foreach (TextBox textBox in drawing.GetTextBoxes()) {
                            bodies.Add(textBox.Body);
                        }
                    }
                }
                break;
        }

        return bodies;
    }
}
