/*
 * Turns the pending field code and its collected result text into content of the current
 * paragraph. The first word of the trimmed code is looked up in a shared table that maps 27 names
 * to case numbers, and the table is filled on first use; a name that is missing or unmatched
 * becomes an unknown field. Most cases append a plain field of a fixed type. Others add a
 * hyperlink, a merge field, a symbol, a check box, text or drop-down form field, or a picture,
 * using the class's shared pendingText, accumulatedText, fieldContext, activeBlock and per-kind
 * counters. Only plain fields reach the final block, which stores the code and copies the active
 * character format onto them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class ListFormatter
{
	// Builds a document field from the pending field code and its result text.
	private void ProcessFieldCode()
	{
		// The code is trimmed here, so any index arithmetic in the symbol case counts from its
		// first non-blank character.
		string fieldCode = pendingText.Trim();
		string fieldText = accumulatedText;
		IField field = null;
		// A null name skips the table entirely and leaves fieldIndex at -1, which selects the
		// unknown-field default.
		string fieldName = GetUpperPrefix(fieldCode);
		int fieldIndex = -1;
		if (fieldName != null)
		{
			// The table is static and built only once, so every later call reuses the same 27
			// entries.
			if (LookupTables.ahyd == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(27);
				dictionary.Add(BookmarkStart.b("", 15), 0);
				dictionary.Add(BookmarkStart.b("", 15), 1);
				dictionary.Add(BookmarkStart.b("", 15), 2);
				dictionary.Add(BookmarkStart.b("", 15), 3);
				dictionary.Add(BookmarkStart.b("", 15), 4);
				dictionary.Add(BookmarkStart.b("", 15), 5);
				dictionary.Add(BookmarkStart.b("", 15), 6);
				dictionary.Add(BookmarkStart.b("", 15), 7);
				dictionary.Add(BookmarkStart.b("", 15), 8);
				dictionary.Add(BookmarkStart.b("", 15), 9);
				dictionary.Add(BookmarkStart.b("", 15), 10);
				dictionary.Add(BookmarkStart.b("", 15), 11);
				dictionary.Add(BookmarkStart.b("", 15), 12);
				dictionary.Add(BookmarkStart.b("", 15), 13);
				dictionary.Add(BookmarkStart.b("", 15), 14);
				dictionary.Add(BookmarkStart.b("", 15), 15);
				dictionary.Add(BookmarkStart.b("", 15), 16);
				dictionary.Add(BookmarkStart.b("", 15), 17);
				dictionary.Add(BookmarkStart.b("", 15), 18);
				dictionary.Add(BookmarkStart.b("", 15), 19);
				dictionary.Add(BookmarkStart.b("", 15), 20);
				dictionary.Add(BookmarkStart.b("", 15), 21);
				dictionary.Add(BookmarkStart.b("", 15), 22);
				dictionary.Add(BookmarkStart.b("", 15), 23);
				dictionary.Add(BookmarkStart.b("", 15), 24);
				dictionary.Add(BookmarkStart.b("", 15), 25);
				dictionary.Add(BookmarkStart.b("", 15), 26);
				LookupTables.ahyd = dictionary;
			}
			// TryGetValue sets its out value to 0 on a miss, so it is reset to -1; otherwise an
			// unmatched name would fall into case 0.
			if (!LookupTables.ahyd.TryGetValue(fieldName, out fieldIndex))
				fieldIndex = -1;
		}
		switch (fieldIndex)
		{
			case 0:
				field = GetCurrentParagraph().AppendField(fieldText, FieldType.FieldDocVariable);
				break;
			case 1:
				field = GetCurrentParagraph().AppendField(fieldText, FieldType.FieldPage);
				break;
			case 2:
				field = GetCurrentParagraph().AppendField(fieldText, FieldType.FieldNumPages);
				break;
			case 3:
				// Hyperlink and merge fields are built by helpers and leave field null, so the
				// common tail below is skipped for them.
				AppendHyperlinkField(fieldCode, fieldText, string.Empty);
				break;
			case 4:
				AppendMergeField(fieldCode, fieldText);
				break;
			case 5:
				field = GetCurrentParagraph().AppendField(fieldText, FieldType.FieldNext);
				break;
			case 6:
				field = GetCurrentParagraph().AppendField(fieldText, FieldType.FieldNextIf);
				break;
			case 7:
				field = GetCurrentParagraph().AppendField(fieldText, FieldType.FieldPrintDate);
				break;
			case 8:
				field = GetCurrentParagraph().AppendField(fieldText, FieldType.FieldCreateDate);
				break;
			case 9:
				field = GetCurrentParagraph().AppendField(fieldText, FieldType.FieldAuthor);
				break;
			case 10:
				field = GetCurrentParagraph().AppendField(fieldText, FieldType.FieldComments);
				break;
			case 11:
				field = GetCurrentParagraph().AppendField(fieldText, FieldType.FieldKeyWord);
				break;
			case 12:
				field = GetCurrentParagraph().AppendField(fieldText, FieldType.FieldAutoNum);
				break;
			case 13:
				field = GetCurrentParagraph().AppendField(fieldText, FieldType.FieldNumWords);
				break;
			case 14:
				field = GetCurrentParagraph().AppendField(fieldText, FieldType.FieldInfo);
				break;
			case 15:
				field = GetCurrentParagraph().AppendField(fieldText, FieldType.FieldAutoText);
				break;
			case 16:
				field = GetCurrentParagraph().AppendField(fieldText, FieldType.FieldSaveDate);
				break;
			case 17:
				field = GetCurrentParagraph().AppendField(fieldText, FieldType.FieldIf);
				break;
			case 18:
				field = GetCurrentParagraph().AppendField(fieldText, FieldType.FieldData);
				break;
			case 19:
				field = GetCurrentParagraph().AppendField(fieldText, FieldType.FieldTime);
				break;
			case 20:
				field = GetCurrentParagraph().AppendField(fieldText, FieldType.FieldFileName);
				break;
			case 21:
				field = GetCurrentParagraph().AppendField(fieldText, FieldType.FieldAutoTextList);
				break;
			case 22:
				{
					// Separate the switches from their values.
					if (fieldCode.Contains(BookmarkStart.b("", 15)) && fieldCode.Length > 6 && !char.IsWhiteSpace(fieldCode, 6))
						fieldCode = fieldCode.Insert(6, BookmarkStart.b("", 15));
					// The same insertion is done for two markers in turn: a separator goes before
					// the first occurrence unless whitespace precedes it or it sits at index 0 or
					// 1. After the string is searched again, a separator goes after the
					// occurrence's first two characters unless whitespace already follows.
					if (fieldCode.Contains(BookmarkStart.b("", 15)))
					{
						int position = fieldCode.IndexOf(BookmarkStart.b("", 15));
						if (position > 1 && !char.IsWhiteSpace(fieldCode, position - 1))
							fieldCode = fieldCode.Insert(position, BookmarkStart.b("", 15));
						position = fieldCode.IndexOf(BookmarkStart.b("", 15));
						if (!char.IsWhiteSpace(fieldCode, position + 2))
							fieldCode = fieldCode.Insert(position + 2, BookmarkStart.b("", 15));
					}
					if (fieldCode.Contains(BookmarkStart.b("", 15)))
					{
						int position = fieldCode.IndexOf(BookmarkStart.b("", 15));
						if (position > 1 && !char.IsWhiteSpace(fieldCode, position - 1))
							fieldCode = fieldCode.Insert(position, BookmarkStart.b("", 15));
						position = fieldCode.IndexOf(BookmarkStart.b("", 15));
						if (!char.IsWhiteSpace(fieldCode, position + 2))
							fieldCode = fieldCode.Insert(position + 2, BookmarkStart.b("", 15));
					}
					// Splitting on spaces with empty entries dropped turns the padded code into
					// words that the loop reads as pairs.
					string[] arguments = fieldCode.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					Symbol symbol = null;
					// Pairs start at element 0, so the field name itself is the key of the first
					// value. For words [name, 65, A, B, C], the loop checks (name,65) and then
					// (A,B); C has no partner and is ignored.
					int index = 0;
					int key = 1;
					while (key < arguments.Length)
					{
						if (arguments[index] == BookmarkStart.b("", 15))
							symbol = GetCurrentParagraph().AppendSymbol(Convert.ToByte(arguments[key]));
						// Font and size keys only take effect once a symbol exists, so any pair
						// that comes before the character-code pair is ignored.
						if (arguments[index] == BookmarkStart.b("", 15) && symbol != null)
							symbol.FontName = arguments[key].Replace(BookmarkStart.b("", 15), string.Empty);
						//Set font size.
						if (arguments[index] == BookmarkStart.b("", 15) && symbol != null)
							symbol.CharacterFormat.FontSize = float.Parse(arguments[key], NumberStyles.Float, CultureInfo.InvariantCulture);
						// A key that both starts and ends with a marker supplies the font name
						// from itself, with the marker removed, and the size from its paired
						// value.
						if (arguments[index].StartsWith(BookmarkStart.b("", 15)) && arguments[index].EndsWith(BookmarkStart.b("", 15)) && symbol != null)
						{
							symbol.FontName = arguments[index].Replace(BookmarkStart.b("", 15), string.Empty);
							symbol.CharacterFormat.FontSize = float.Parse(arguments[key], NumberStyles.Float, CultureInfo.InvariantCulture);
						}
						key = key + 2;
						index = index + 2;
					}
					// The shared character format is applied first, and then the font name found
					// in the code is written back over whatever font it set.
					if (symbol != null)
					{
						ApplyCharacterFormat(symbol.CharacterFormat, activeBlock);
						symbol.CharacterFormat.FontName = symbol.FontName;
					}
				}
				break;
			case 23:
				{
					// A bookmark start that is the paragraph's last child is removed before the
					// form field is appended.
					if (GetCurrentParagraph().ChildObjects.LastItem is BookmarkStart)
						GetCurrentParagraph().ChildObjects.RemoveAt(GetCurrentParagraph().ChildObjects.Count - 1);
					// The name must be unique among the bookmarks.
					if (fieldContext.GetName() == null || document.Bookmarks[fieldContext.GetName()] != null)
						fieldContext.SetName(string.Concat(fieldContext.GetName(), (checkBoxCounter++).ToString()));
					CheckBoxFormField checkBox = GetCurrentParagraph().AppendCheckBox(fieldContext.GetName(), false);
					ApplyCharacterFormat(checkBox.CharacterFormat, activeBlock);
					ApplyFormFieldCommon((FormField)checkBox);
					ApplyCheckBoxFormField(checkBox);
				}
				break;
			case 24:
				{
					if (GetCurrentParagraph().ChildObjects.LastItem is BookmarkStart)
						GetCurrentParagraph().ChildObjects.RemoveAt(GetCurrentParagraph().ChildObjects.Count - 1);
					if (fieldContext.GetName() == null || document.Bookmarks[fieldContext.GetName()] != null)
						fieldContext.SetName(string.Concat(fieldContext.GetName(), (bookmarkCounter++).ToString()));
					// Without default text from fieldContext, a fixed string is used; a non-empty
					// result text then replaces it.
					TextFormField textFormField = GetCurrentParagraph().AppendTextFormField(fieldContext.GetName(), fieldContext.GetDefaultText() != null ? fieldContext.GetDefaultText() : BookmarkStart.b("", 15));
					if (fieldText != null && fieldText != string.Empty)
						textFormField.TextRange.Text = fieldText;
					ApplyCharacterFormat(textFormField.TextRange.CharacterFormat, activeBlock);
					ApplyFormFieldCommon((FormField)textFormField);
					ApplyTextFormField(textFormField);
				}
				break;
			case 25:
				{
					if (GetCurrentParagraph().ChildObjects.LastItem is BookmarkStart)
						GetCurrentParagraph().ChildObjects.RemoveAt(GetCurrentParagraph().ChildObjects.Count - 1);
					if (fieldContext.GetName() == null || document.Bookmarks[fieldContext.GetName()] != null)
						fieldContext.SetName(string.Concat(fieldContext.GetName(), (dropDownCounter++).ToString()));
					DropDownFormField ddFormField = GetCurrentParagraph().AppendDropDownFormField(fieldContext.GetName());
					// Items whose text is null or empty are skipped, so the drop-down may hold
					// fewer entries than fieldContext.Items.
					for (int index = 0; index < fieldContext.Items.Count; index++)
					{
						if (fieldContext.Items[index].Text != null && fieldContext.Items[index].Text != string.Empty)
							ddFormField.DropDownItems.Add(fieldContext.Items[index].Text);
					}
					ApplyCharacterFormat(ddFormField.CharacterFormat, activeBlock);
					ApplyFormFieldCommon((FormField)ddFormField);
					ApplyDropDownDefault(ddFormField);
				}
				break;
			case 26:
				{
					// Splitting on quotes takes the first quoted part: X "a.png" \d gives ["X ",
					// "a.png", " \d"], so element 1 is the path. Code with no quoted part yields
					// one element and adds nothing.
					string[] strarray = fieldCode.Split(new char[] { '"' }, StringSplitOptions.RemoveEmptyEntries);
					if (strarray.Length > 1)
					{
						string path;
						// Text containing the marker is used as given. Otherwise a prefix is tried
						// first, and if no file exists there, the directory of the document's file
						// name is used instead.
						if (strarray[1].Contains(BookmarkStart.b("", 15)))
						{
							path = ParseFieldText(strarray[1]);
						}
						else
						{
							path = BookmarkStart.b("", 15) + ParseFieldText(strarray[1]);
							if (!File.Exists(path))
								path = Path.GetDirectoryName(document.FileName) + BookmarkStart.b("", 15) + ParseFieldText(strarray[1]);
						}
						Image image = null;
						// Lookup order is a local file, then an absolute URI read through
						// WebClient, and last an embedded resource stream used as a placeholder.
						if (File.Exists(path))
						{
							image = Image.FromFile(path);
						}
						else if (Uri.IsWellFormedUriString(path, UriKind.Absolute))
						{
							using (WebClient webClient = new WebClient())
							{
								using (Stream stream = webClient.OpenRead(path))
								{
									image = Image.FromStream(stream);
								}
							}
						}
						else
						{
							// Placeholder for a picture that cannot be found.
							Stream resource = Assembly.GetCallingAssembly().GetManifestResourceStream(BookmarkStart.b("", 15));
							image = Image.FromStream(resource);
						}
						if (image != null)
						{
							DocPicture picture = GetCurrentParagraph().AppendPicture(image);
							// Only pictures wider than 1584 are scaled, and both axes use the same
							// percentage to keep the aspect ratio. For example, a client width of
							// 450 and a picture width of 1800 give 25 percent.
							if (picture.Width > 1584f)
							{
								float heightWidthRatio = GetCurrentSection().PageSetup.ClientWidth / picture.Width * 100f;
								picture.WidthScale = heightWidthRatio;
								picture.HeightScale = heightWidthRatio;
							}
						}
					}
				}
				break;
			default:
				field = GetCurrentParagraph().AppendField(fieldText, FieldType.FieldUnknown);
				break;
		}
		// Every case that does not call AppendField leaves field null and ends here.
		if (field == null)
			return;
		Field documentField = field as Field;
		documentField.Code = fieldCode;
		// The formatting string is the code passed through StripSubstring with the field name, and
		// the code itself is kept whole.
		documentField.FormattingString = StripSubstring(fieldCode, fieldName);
		if (fieldName == BookmarkStart.b("", 15) || fieldName == BookmarkStart.b("", 15))
			documentField.UpdateFieldCode();
		ApplyCharacterFormat(field.CharacterFormat, activeBlock);
		if (field.Type == FieldType.FieldPage || field.Type == FieldType.FieldNumPages || field.Type == FieldType.FieldDate || field.Type == FieldType.FieldTime)
		{
			// Give the displayed result the same formatting.
			if (documentField.NextSibling != null
				&& documentField.NextSibling.DocumentObjectType == DocumentObjectType.FieldMark
				&& (documentField.NextSibling as FieldMark).Type == default(FieldMarkType)
				&& documentField.NextSibling.NextSibling != null
				&& documentField.NextSibling.NextSibling.DocumentObjectType == DocumentObjectType.TextRange)
			{
				// The result text follows a field mark of the default type, so the active
				// character format is copied onto it as well.
				ApplyCharacterFormat((documentField.NextSibling.NextSibling as TextRange).CharacterFormat, activeBlock);
			}
		}
	}
}
