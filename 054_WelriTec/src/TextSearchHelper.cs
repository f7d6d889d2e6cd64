/*
 * Finds where a character position falls among a paragraph's items, builds literal regexes for
 * text search, and collects the text bodies nested inside inline objects. The index finders walk
 * items in order and stop at the first one whose end reaches the position, and return 0 when none
 * does. The body collector branches on the item's object type and returns an empty list for any
 * type it does not handle.
 */
using System.Text.RegularExpressions;

internal class TextSearchHelper
{
   internal const string WordStartPattern = "(?<=^|\\W|\\t)";

   internal const string WordEndPattern = "(?=$|\\W|\\t)";

   internal const string WordBoundaryPattern = "(?<=^|\\W|\\t)(?=$|\\W|\\t)";

   internal static bool IsEmptyPattern(Regex regex)
   {
      // A regex counts as empty when its pattern is blank or equals the string that
      // ColumnCollection.b returns for these arguments.
      string pattern = regex.ToString();
      return pattern.Length == 0 || pattern == WelriTec.Collections.ColumnCollection.b("", 8);
   }

   internal static Regex BuildWordPattern(string text, bool matchCase, bool wholeWord)
   {
      // Escaping makes the search text literal, so characters such as "." or "(" match only
      // themselves.
      text = Regex.Escape(text);
      if (wholeWord)
      {
         // The same string from ColumnCollection.b is put on both sides of the escaped text when
         // only whole words are wanted.
         text = WelriTec.Collections.ColumnCollection.b("", 5) + text + WelriTec.Collections.ColumnCollection.b("", 5);
      }

      return new Regex(text, matchCase ? RegexOptions.None : RegexOptions.IgnoreCase);
   }

   internal static int FindTextRangeIndex(WelriTec.Documents.Paragraph paragraph, int position, out WelriTec.Fields.TextRange textRange)
   {
      textRange = null;
      int index = 0;
      int count = paragraph.Items.Count;
      for (int i = 0; i < count; i++)
      {
         textRange = paragraph[i] as WelriTec.Fields.TextRange;
         // The test uses >=, so a position exactly at a range's end matches that range. For
         // example, with ranges (start 0, length 5) and (start 5, length 3), position 5 gives
         // index 0 and position 6 gives index 1.
         if (textRange != null && textRange.StartPos + textRange.TextLength >= position)
         {
            index = i;
            break;
         }
      }

      // When no item matches, the result is 0 and textRange keeps whatever the last item's cast
      // produced.
      return index;
   }

   internal static int FindParagraphItemIndex(WelriTec.Documents.Paragraph paragraph, int position, out WelriTec.Fields.ParagraphBase item)
   {
      item = null;
      int index = 0;
      int count = paragraph.Items.Count;
      for (int i = 0; i < count; i++)
      {
         item = paragraph[i] as WelriTec.Fields.TextRange;
         if (item != null && item.StartPos + (item as WelriTec.Fields.TextRange).TextLength >= position)
         {
            index = i;
            break;
         }

         // A Break counts as one character, so it matches when the position is at most one past
         // its start, and it is returned as the item.
         if (paragraph[i] is WelriTec.Break && (paragraph[i] as WelriTec.Break).StartPos + 1 >= position)
         {
            index = i;
            item = paragraph[i];
            break;
         }
      }

      return index;
   }

   internal static int FindSdtTextRangeIndex(WelriTec.Documents.SDTInlineContent content, int position, out WelriTec.Fields.TextRange textRange)
   {
      textRange = null;
      int index = 0;
      int count = content.Items.Count;
      for (int i = 0; i < count; i++)
      {
         textRange = content[i] as WelriTec.Fields.TextRange;
         // Works the same way as the paragraph search, applied to the items of inline structured
         // content.
         if (textRange != null && textRange.StartPos + textRange.TextLength >= position)
         {
            index = i;
            break;
         }
      }

      return index;
   }

   internal static System.Collections.Generic.List<WelriTec.Body> GetTextBodies(WelriTec.Fields.ParagraphBase item)
   {
      System.Collections.Generic.List<WelriTec.Body> bodies = new System.Collections.Generic.List<WelriTec.Body>();
      WelriTec.Documents.DocumentObjectType type = item.DocumentObjectType;
      if (type == WelriTec.Documents.DocumentObjectType.Shape)
      {
         if (!(item is WelriTec.Fields.ShapeObject))
         {
            // An item marked as a shape that is not a ShapeObject yields an empty list.
            return bodies;
         }

         WelriTec.Fields.ShapeObject shape = item as WelriTec.Fields.ShapeObject;
         // Auto-shape text boxes take precedence, and the internal text box is used only when
         // there are none.
         if (shape.AutoShapeTextCollection != null && shape.AutoShapeTextCollection.Count > 0)
         {
            foreach (WelriTec.Fields.TextBox textBox in shape.AutoShapeTextCollection)
            {
               bodies.Add(textBox.Body);
            }
         }
         else if (shape.HasInternalTextbox)
         {
            bodies.Add(shape.InternerTextbox.Body);
         }

         return bodies;
      }

      switch (type)
      {
         case WelriTec.Documents.DocumentObjectType.Comment:
            bodies.Add(((WelriTec.Fields.Comment)item).Body);
            break;
         case WelriTec.Documents.DocumentObjectType.Footnote:
            bodies.Add(((WelriTec.Fields.Footnote)item).TextBody);
            break;
         case WelriTec.Documents.DocumentObjectType.TextBox:
            bodies.Add(((WelriTec.Fields.TextBox)item).Body);
            break;
         case WelriTec.Documents.DocumentObjectType.XmlParaItem:
         {
            DocumentObjectWrapper wrapper = item as DocumentObjectWrapper;
            // The wrapped object returned by ocq is used only when it is a ShapeObject, and it is
            // then handled like a direct shape.
            if (wrapper == null || wrapper.ocq() == null || !(wrapper.ocq() is WelriTec.Fields.ShapeObject))
            {
               break;
            }

            WelriTec.Fields.ShapeObject wrappedShape = wrapper.ocq() as WelriTec.Fields.ShapeObject;
            if (wrappedShape.AutoShapeTextCollection != null && wrappedShape.AutoShapeTextCollection.Count > 0)
            {
               foreach (WelriTec.Fields.TextBox textBox in wrappedShape.AutoShapeTextCollection)
               {
                  bodies.Add(textBox.Body);
               }
            }
            else if (wrappedShape.HasInternalTextbox)
            {
               bodies.Add(wrappedShape.InternerTextbox.Body);
            }

            break;
         }
      }

      return bodies;
   }
}
