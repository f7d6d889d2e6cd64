/*
 * BuildFields turns the pending field instruction into content in the current paragraph. It trims
 * pendingPictureData, takes its leading uppercase keyword with ExtractUpperPrefix and maps that
 * keyword through a static table to a case number, and unknown or missing keywords fall to the
 * default case. Most cases append a Field of a fixed FieldType with textBuffer as its content.
 * Others insert a hyperlink, a merge field, a symbol, a form field or a picture. Only when a Field
 * was created are its code, formatting string and run format set afterwards, and for page,
 * page-count, date and time fields the following result text also gets the current run format.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Globalization;
using System.Reflection;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class DocumentConverter : IDisposable
{
/// <summary>
/// Keyword-to-case table shared by all instances; it stays null until the first call that finds a
/// keyword, and is then filled once with 27 entries numbered 0 to 26.
/// </summary>
private static Dictionary<string, int> fieldCodeIndices;

/// <summary>
/// pendingPictureData supplies the field instruction and textBuffer the displayed result, so both
/// must be set before this runs; a null pendingPictureData makes Trim throw.
/// </summary>
private void BuildFields()
{
  string text = pendingPictureData.Trim(), content = textBuffer;
  TextFormField formField = null;
  Field field = null;
  // When ExtractUpperPrefix yields null, no lookup happens, index stays -1 and the default case
  // appends a FieldUnknown.
  string strType = ExtractUpperPrefix(text);

  int index = -1;
  if (strType != null)
  {
    if (fieldCodeIndices == null)
    {
      // Dictionary.Add throws ArgumentException on a repeated key, so every key in this table must
      // be distinct.
      Dictionary<string, int> dictionary = new Dictionary<string, int>(27);
      dictionary.Add(BookmarkStart.b("", 8), 0);
      dictionary.Add(BookmarkStart.b("", 8), 1);
      dictionary.Add(BookmarkStart.b("", 8), 2);
      dictionary.Add(BookmarkStart.b("", 8), 3);
      dictionary.Add(BookmarkStart.b("", 8), 4);
      dictionary.Add(BookmarkStart.b("", 8), 5);
      dictionary.Add(BookmarkStart.b("", 8), 6);
      dictionary.Add(BookmarkStart.b("", 8), 7);
      dictionary.Add(BookmarkStart.b("", 8), 8);
      dictionary.Add(BookmarkStart.b("", 8), 9);
      dictionary.Add(BookmarkStart.b("", 8), 10);
      dictionary.Add(BookmarkStart.b("", 8), 11);
      dictionary.Add(BookmarkStart.b("", 8), 12);
      dictionary.Add(BookmarkStart.b("", 8), 13);
      dictionary.Add(BookmarkStart.b("", 8), 14);
      dictionary.Add(BookmarkStart.b("", 8), 15);
      dictionary.Add(BookmarkStart.b("", 8), 16);
      dictionary.Add(BookmarkStart.b("", 8), 17);
      dictionary.Add(BookmarkStart.b("", 8), 18);
      dictionary.Add(BookmarkStart.b("", 8), 19);
      dictionary.Add(BookmarkStart.b("", 8), 20);
      dictionary.Add(BookmarkStart.b("", 8), 21);
      dictionary.Add(BookmarkStart.b("", 8), 22);
      dictionary.Add(BookmarkStart.b("", 8), 23);
      dictionary.Add(BookmarkStart.b("", 8), 24);
      dictionary.Add(BookmarkStart.b("", 8), 25);
      dictionary.Add(BookmarkStart.b("", 8), 26);
      fieldCodeIndices = dictionary;
    }
    // A failed TryGetValue leaves index at 0, so the reset to -1 is what keeps unmatched keywords
    // out of case 0.
    if (!fieldCodeIndices.TryGetValue(strType, out index))
      index = -1;
  }

  // Cases 3, 4 and 22 to 26 leave field null, so the post-processing after the switch is skipped
  // for them.
  switch (index)
  {
    case 0:
      field = CurrentParagraph().AppendField(content, FieldType.FieldDocVariable);
      break;
    case 1:
      field = CurrentParagraph().AppendField(content, FieldType.FieldPage);
      break;
    case 2:
      field = CurrentParagraph().AppendField(content, FieldType.FieldNumPages);
      break;
    case 3:
      InsertHyperlink(text, content, string.Empty);
      break;
    case 4:
      InsertMergeField(text, content);
      break;
    case 5:
      field = CurrentParagraph().AppendField(content, FieldType.FieldNext);
      break;
    case 6:
      field = CurrentParagraph().AppendField(content, FieldType.FieldNextIf);
      break;
    case 7:
      field = CurrentParagraph().AppendField(content, FieldType.FieldPrintDate);
      break;
    case 8:
      field = CurrentParagraph().AppendField(content, FieldType.FieldCreateDate);
      break;
    case 9:
      field = CurrentParagraph().AppendField(content, FieldType.FieldAuthor);
      break;
    case 10:
      field = CurrentParagraph().AppendField(content, FieldType.FieldComments);
      break;
    case 11:
      field = CurrentParagraph().AppendField(content, FieldType.FieldKeyWord);
      break;
    case 12:
      field = CurrentParagraph().AppendField(content, FieldType.FieldAutoNum);
      break;
    case 13:
      field = CurrentParagraph().AppendField(content, FieldType.FieldNumWords);
      break;
    case 14:
      field = CurrentParagraph().AppendField(content, FieldType.FieldInfo);
      break;
    case 15:
      field = CurrentParagraph().AppendField(content, FieldType.FieldAutoText);
      break;
    case 16:
      field = CurrentParagraph().AppendField(content, FieldType.FieldSaveDate);
      break;
    case 17:
      field = CurrentParagraph().AppendField(content, FieldType.FieldIf);
      break;
    case 18:
      field = CurrentParagraph().AppendField(content, FieldType.FieldData);
      break;
    case 19:
      field = CurrentParagraph().AppendField(content, FieldType.FieldTime);
      break;
    case 20:
      field = CurrentParagraph().AppendField(content, FieldType.FieldFileName);
      break;
    case 21:
      field = CurrentParagraph().AppendField(content, FieldType.FieldAutoTextList);
      break;
    case 22:
      // Case 22 first adjusts spacing so that the split on spaces below yields switch and value
      // tokens; here text is inserted at index 6 when the character there is not whitespace.
      if (text.Contains(BookmarkStart.b("", 8)) && text.Length > 6 && !char.IsWhiteSpace(text, 6))
      {
        text = text.Insert(6, BookmarkStart.b("", 8));
      }
      if (text.Contains(BookmarkStart.b("", 8)))
      {
        // The insertion before the marker shifts it, so IndexOf runs again before checking the
        // character two places after the marker start. A marker at index 0 or 1 gets no insertion
        // before it, and a marker ending the string makes IsWhiteSpace throw
        // ArgumentOutOfRangeException.
        int e = text.IndexOf(BookmarkStart.b("", 8));
        if (e > 1 && !char.IsWhiteSpace(text, e - 1))
        {
          text = text.Insert(e, BookmarkStart.b("", 8));
        }
        e = text.IndexOf(BookmarkStart.b("", 8));
        if (!char.IsWhiteSpace(text, e + 2))
        {
          text = text.Insert(e + 2, BookmarkStart.b("", 8));
        }
      }
      if (text.Contains(BookmarkStart.b("", 8)))
      {
        // Same adjustment as above for a second marker, done around its first occurrence only.
        int p = text.IndexOf(BookmarkStart.b("", 8));
        if (p > 1 && !char.IsWhiteSpace(text, p - 1))
        {
          text = text.Insert(p, BookmarkStart.b("", 8));
        }
        p = text.IndexOf(BookmarkStart.b("", 8));
        if (!char.IsWhiteSpace(text, p + 2))
        {
          text = text.Insert(p + 2, BookmarkStart.b("", 8));
        }
      }
      // Tokens are read as pairs, switch at the even index and value at the next one. With five
      // tokens the pairs are (0,1) and (2,3), and token 4 is ignored.
      string[] symbString = text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
      WelriTec.Fields.Symbol symbol = null;
      int i = 0, r = 1;
      for (; r < symbString.Length; i += 2, r += 2)
      {
        if (symbString[i] == BookmarkStart.b("", 8))
        {
          // Each matching pair appends a new symbol, so later font and size pairs apply to the
          // most recent one. Convert.ToByte accepts only decimal 0 to 255 and throws
          // FormatException or OverflowException otherwise.
          symbol = CurrentParagraph().AppendSymbol(Convert.ToByte(symbString[r]));
        }
        if (symbString[i] == BookmarkStart.b("", 8) && symbol != null)
        {
          // Font and size pairs seen before any symbol exists are ignored because of the null
          // check.
          symbol.FontName = symbString[r].Replace(BookmarkStart.b("", 8), string.Empty);
        }
        if (symbString[i] == BookmarkStart.b("", 8) && symbol != null)
        {
          symbol.CharacterFormat.FontSize = float.Parse(symbString[r], NumberStyles.Float, CultureInfo.InvariantCulture);
        }
        // A token with both the start and end markers carries the font name itself, and the token
        // after it gives the size.
        if (symbString[i].StartsWith(BookmarkStart.b("", 8)) && symbString[i].EndsWith(BookmarkStart.b("", 8)) && symbol != null)
        {
          symbol.FontName = symbString[i].Replace(BookmarkStart.b("", 8), string.Empty);
          symbol.CharacterFormat.FontSize = float.Parse(symbString[r], NumberStyles.Float, CultureInfo.InvariantCulture);
        }
      }
      // Only the last appended symbol gets the run format, and its FontName is written again
      // afterwards so that the symbol's font wins over whatever ApplyRunFormat set.
      if (symbol != null)
      {
        ApplyRunFormat(symbol.CharacterFormat, CurrentBuilder);
        symbol.CharacterFormat.FontName = symbol.FontName;
      }
      break;
    case 23:
      // A BookmarkStart at the end of the paragraph is removed so that the check box follows the
      // content before it.
      if (CurrentParagraph().ChildObjects.LastItem is BookmarkStart)
      {
        CurrentParagraph().ChildObjects.RemoveAt(CurrentParagraph().ChildObjects.Count - 1);
      }
      CheckBoxFormField checkBoxFormField = null;
      // A missing name, or one already used as a bookmark, gets the counter appended. For example,
      // "Check" with ListIdCounter 3 becomes "Check3" and the counter becomes 4, while a null name
      // becomes just "3". The new name is not checked again.
      if (formFieldSource.GetName() == null || document.Bookmarks[formFieldSource.GetName()] != null)
      {
        formFieldSource.SetName(string.Concat(formFieldSource.GetName(), (ListIdCounter++).ToString()));
      }
      checkBoxFormField = CurrentParagraph().AppendCheckBox(formFieldSource.GetName(), false);
      ApplyRunFormat(checkBoxFormField.CharacterFormat, CurrentBuilder);
      ApplyFormField(checkBoxFormField);
      ApplyCheckBoxFormField(checkBoxFormField);
      break;
    case 24:
      if (CurrentParagraph().ChildObjects.LastItem is BookmarkStart)
      {
        CurrentParagraph().ChildObjects.RemoveAt(CurrentParagraph().ChildObjects.Count - 1);
      }
      // Same uniqueness step as for the check box, but counted with BookmarkCounter.
      if (formFieldSource.GetName() == null || document.Bookmarks[formFieldSource.GetName()] != null)
      {
        formFieldSource.SetName(string.Concat(formFieldSource.GetName(), (BookmarkCounter++).ToString()));
      }
      Paragraph paragraph = CurrentParagraph();
      string name = formFieldSource.GetName();
      // The default text falls back to a fixed string when the source has none.
      string defaultText = formFieldSource.GetDefaultText() != null ? formFieldSource.GetDefaultText() : BookmarkStart.b("", 8);
      formField = paragraph.AppendTextFormField(name, defaultText);
      // A non-empty textBuffer replaces the form field's displayed text.
      if (content != null && content != string.Empty)
      {
        formField.TextRange.Text = content;
      }
      ApplyRunFormat(formField.TextRange.CharacterFormat, CurrentBuilder);
      ApplyFormField(formField);
      ApplyTextFormField(formField);
      break;
    case 25:
      if (CurrentParagraph().ChildObjects.LastItem is BookmarkStart)
      {
        CurrentParagraph().ChildObjects.RemoveAt(CurrentParagraph().ChildObjects.Count - 1);
      }
      DropDownFormField drowDownFormField = null;
      // Drop-down names are made unique with StyleIdCounter.
      if (formFieldSource.GetName() == null || document.Bookmarks[formFieldSource.GetName()] != null)
      {
        formFieldSource.SetName(string.Concat(formFieldSource.GetName(), (StyleIdCounter++).ToString()));
      }
      drowDownFormField = CurrentParagraph().AppendDropDownFormField(formFieldSource.GetName());
      // Items with null or empty text are skipped, so the list can be shorter than
      // formFieldSource.Items.
      for (int ds = 0; ds < formFieldSource.Items.Count; ds++)
      {
        if (formFieldSource.Items[ds].Text != null && formFieldSource.Items[ds].Text != string.Empty)
          drowDownFormField.DropDownItems.Add(formFieldSource.Items[ds].Text);
      }
      ApplyRunFormat(drowDownFormField.CharacterFormat, CurrentBuilder);
      ApplyFormField(drowDownFormField);
      ApplyDropDownFormField(drowDownFormField);
      break;
    case 26:
      // Splitting on double quotes puts the first quoted text in codes[1]; for example, keyword
      // "a.png" x gives "keyword ", "a.png" and " x". Fewer than two pieces means there is no
      // path, and nothing is appended.
      string[] codes = text.Split(new char[] { '"' }, StringSplitOptions.RemoveEmptyEntries);
      if (codes.Length <= 1)
        break;
      string path = string.Empty;
      // A path containing the marker is used as built. Otherwise a prefixed form is tried first,
      // then the same name under the document file's directory.
      if (codes[1].Contains(BookmarkStart.b("", 8)))
      {
        path = BuildSwitchString(codes[1]);
      }
      else
      {
        path = string.Concat(BookmarkStart.b("", 8), BuildSwitchString(codes[1]));
        if (!File.Exists(path))
        {
          path = string.Concat(Path.GetDirectoryName(document.FileName), BookmarkStart.b("", 8), BuildSwitchString(codes[1]));
        }
      }
      Image image = null;
      // The image sources are tried in order: an existing local file, then an absolute URI
      // downloaded with WebClient, then a named manifest resource of the calling assembly.
      if (File.Exists(path))
      {
        image = Image.FromFile(path);
      }
      else if (Uri.IsWellFormedUriString(path, UriKind.Absolute))
      {
        using (WebClient myWebClient = new WebClient())
        {
          using (Stream myStream = myWebClient.OpenRead(path))
          {
            image = Image.FromStream(myStream);
          }
        }
      }
      else
      {
        string ImageName = BookmarkStart.b("", 8);
        Assembly assembly = Assembly.GetCallingAssembly();
        Stream imageStream = assembly.GetManifestResourceStream(ImageName);
        image = Image.FromStream(imageStream);
      }
      if (image == null)
        break;
      DocPicture picture = CurrentParagraph().AppendPicture(image);
      // Pictures wider than 1584 are scaled to the section's client width by the same percentage
      // on both axes. For example, width 3168 with client width 468 gives about 14.77.
      if (picture.Width > 1584f)
      {
        float scale = CurrentSection().PageSetup.ClientWidth / picture.Width * 100f;
        picture.WidthScale = scale;
        picture.HeightScale = scale;
      }
      break;
    default:
      field = CurrentParagraph().AppendField(content, FieldType.FieldUnknown);
      break;
  }

  if (field == null)
    return;
  field.Code = text;
  // FormattingString is the instruction after RemoveAndTrim takes away the keyword.
  field.FormattingString = RemoveAndTrim(text, strType);
  // Prepare runs only for the two keywords tested here.
  if (strType == BookmarkStart.b("", 8) || strType == BookmarkStart.b("", 8))
  {
    field.Prepare();
  }
  ApplyRunFormat(field.CharacterFormat, CurrentBuilder);
  // Only page, page-count, date and time fields go on to format their result text.
  if (field.Type != FieldType.FieldPage && field.Type != FieldType.FieldNumPages
    && field.Type != FieldType.FieldDate && field.Type != FieldType.FieldTime)
    return;
  // The expected sequence is the field, then a FieldMark whose Type equals the enum's default
  // value, then a TextRange. If any link is missing, the method stops without further formatting.
  IDocumentObject separator = field.NextSibling;
  if (separator == null || separator.DocumentObjectType != DocumentObjectType.FieldMark)
    return;
  if ((separator as FieldMark).Type != default(FieldMarkType))
    return;
  IDocumentObject result = separator.NextSibling;
  if (result == null || result.DocumentObjectType != DocumentObjectType.TextRange)
    return;
  // The result text gets the same run format as the field, so the displayed value matches the
  // surrounding text.
  ApplyRunFormat((result as TextRange).CharacterFormat, CurrentBuilder);
}
}
