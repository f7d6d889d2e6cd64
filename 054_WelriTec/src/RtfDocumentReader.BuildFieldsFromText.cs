/*
 * Converts the pending field code and result text into document content appended to the object
 * returned by wgl(). The trimmed code is reduced to a key by NormalizeKey, and a static table maps
 * that key to a kind number that picks a branch of the switch. Plain field kinds append a field
 * and then continue to a shared tail that sets its code, formatting string and character format.
 * Hyperlinks, complex fields, symbols, form fields and pictures are appended by their own branches
 * and return without that tail. The method reads reader state (pendingFieldCode,
 * pendingHeaderText, listFormat, currentContext) and advances the listDepth, counter and ordinal
 * name counters.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;

internal partial class RtfDocumentReader : IDisposable
{
	private void BuildFieldsFromText()
	{
		// Trimming makes fixed offsets, such as index 6 in the symbol branch, count from the first
		// non-space character.
		string fieldCode = pendingFieldCode.Trim();
		string resultText = pendingHeaderText;
		WelriTec.Interface.IField field = null;
		string fieldKey = NormalizeKey(fieldCode);
		// Kind -1 sends a null or unmatched key to the default branch, which appends a
		// FieldFieldUnknown-typed field.
		int fieldKind = -1;
		if (fieldKey != null)
		{
			// The table is built once, stored in the static LookupTables.ahyd, and reused by later
			// calls; Dictionary.Add throws on a repeated key, so all 27 keys must differ to fill
			// kinds 0 to 26.
			if (LookupTables.ahyd == null)
			{
				Dictionary<string, int> keys = new Dictionary<string, int>(27);
				keys.Add(WelriTec.BookmarkStart.b("", 11), 0);
				keys.Add(WelriTec.BookmarkStart.b("", 11), 1);
				keys.Add(WelriTec.BookmarkStart.b("", 11), 2);
				keys.Add(WelriTec.BookmarkStart.b("", 11), 3);
				keys.Add(WelriTec.BookmarkStart.b("", 11), 4);
				keys.Add(WelriTec.BookmarkStart.b("", 11), 5);
				keys.Add(WelriTec.BookmarkStart.b("", 11), 6);
				keys.Add(WelriTec.BookmarkStart.b("", 11), 7);
				keys.Add(WelriTec.BookmarkStart.b("", 11), 8);
				keys.Add(WelriTec.BookmarkStart.b("", 11), 9);
				keys.Add(WelriTec.BookmarkStart.b("", 11), 10);
				keys.Add(WelriTec.BookmarkStart.b("", 11), 11);
				keys.Add(WelriTec.BookmarkStart.b("", 11), 12);
				keys.Add(WelriTec.BookmarkStart.b("", 11), 13);
				keys.Add(WelriTec.BookmarkStart.b("", 11), 14);
				keys.Add(WelriTec.BookmarkStart.b("", 11), 15);
				keys.Add(WelriTec.BookmarkStart.b("", 11), 16);
				keys.Add(WelriTec.BookmarkStart.b("", 11), 17);
				keys.Add(WelriTec.BookmarkStart.b("", 11), 18);
				keys.Add(WelriTec.BookmarkStart.b("", 11), 19);
				keys.Add(WelriTec.BookmarkStart.b("", 11), 20);
				keys.Add(WelriTec.BookmarkStart.b("", 11), 21);
				keys.Add(WelriTec.BookmarkStart.b("", 11), 22);
				keys.Add(WelriTec.BookmarkStart.b("", 11), 23);
				keys.Add(WelriTec.BookmarkStart.b("", 11), 24);
				keys.Add(WelriTec.BookmarkStart.b("", 11), 25);
				keys.Add(WelriTec.BookmarkStart.b("", 11), 26);
				LookupTables.ahyd = keys;
			}
			// TryGetValue sets the out value to 0 on a miss, so without this reset an unknown key
			// would take case 0.
			if (!LookupTables.ahyd.TryGetValue(fieldKey, out fieldKind))
			{
				fieldKind = -1;
			}
		}
		// Cases 3, 4 and 22 to 26 leave field null, so they end at the null check below and skip
		// the code, formatting and refresh steps.
		switch (fieldKind)
		{
			case 0:
				field = wgl().AppendField(resultText, WelriTec.FieldType.FieldDocVariable);
				break;
			case 1:
				field = wgl().AppendField(resultText, WelriTec.FieldType.FieldPage);
				break;
			case 2:
				field = wgl().AppendField(resultText, WelriTec.FieldType.FieldNumPages);
				break;
			case 3:
				AppendHyperlink(fieldCode, resultText, string.Empty);
				break;
			case 4:
				AppendComplexField(fieldCode, resultText);
				break;
			case 5:
				field = wgl().AppendField(resultText, WelriTec.FieldType.FieldNext);
				break;
			case 6:
				field = wgl().AppendField(resultText, WelriTec.FieldType.FieldNextIf);
				break;
			case 7:
				field = wgl().AppendField(resultText, WelriTec.FieldType.FieldPrintDate);
				break;
			case 8:
				field = wgl().AppendField(resultText, WelriTec.FieldType.FieldCreateDate);
				break;
			case 9:
				field = wgl().AppendField(resultText, WelriTec.FieldType.FieldAuthor);
				break;
			case 10:
				field = wgl().AppendField(resultText, WelriTec.FieldType.FieldComments);
				break;
			case 11:
				field = wgl().AppendField(resultText, WelriTec.FieldType.FieldKeyWord);
				break;
			case 12:
				field = wgl().AppendField(resultText, WelriTec.FieldType.FieldAutoNum);
				break;
			case 13:
				field = wgl().AppendField(resultText, WelriTec.FieldType.FieldNumWords);
				break;
			case 14:
				field = wgl().AppendField(resultText, WelriTec.FieldType.FieldInfo);
				break;
			case 15:
				field = wgl().AppendField(resultText, WelriTec.FieldType.FieldAutoText);
				break;
			case 16:
				field = wgl().AppendField(resultText, WelriTec.FieldType.FieldSaveDate);
				break;
			case 17:
				field = wgl().AppendField(resultText, WelriTec.FieldType.FieldIf);
				break;
			case 18:
				field = wgl().AppendField(resultText, WelriTec.FieldType.FieldData);
				break;
			case 19:
				field = wgl().AppendField(resultText, WelriTec.FieldType.FieldTime);
				break;
			case 20:
				field = wgl().AppendField(resultText, WelriTec.FieldType.FieldFileName);
				break;
			case 21:
				field = wgl().AppendField(resultText, WelriTec.FieldType.FieldAutoTextList);
				break;
			case 22:
			{
				// The Length > 6 test keeps the index passed to char.IsWhiteSpace in range before
				// padding is inserted at offset 6.
				if (fieldCode.Contains(WelriTec.BookmarkStart.b("", 11)) && fieldCode.Length > 6 && !char.IsWhiteSpace(fieldCode, 6))
				{
					fieldCode = fieldCode.Insert(6, WelriTec.BookmarkStart.b("", 11));
				}
				int position;
				if (fieldCode.Contains(WelriTec.BookmarkStart.b("", 11)))
				{
					// The padding before the match is only inserted when position > 1, so a match
					// at index 0 or 1 is never padded in front.
					position = fieldCode.IndexOf(WelriTec.BookmarkStart.b("", 11));
					if (position > 1 && !char.IsWhiteSpace(fieldCode, position - 1))
					{
						fieldCode = fieldCode.Insert(position, WelriTec.BookmarkStart.b("", 11));
					}
					// The position is looked up again because an insertion in front shifts the
					// match to the right.
					position = fieldCode.IndexOf(WelriTec.BookmarkStart.b("", 11));
					if (!char.IsWhiteSpace(fieldCode, position + 2))
					{
						fieldCode = fieldCode.Insert(position + 2, WelriTec.BookmarkStart.b("", 11));
					}
				}
				if (fieldCode.Contains(WelriTec.BookmarkStart.b("", 11)))
				{
					position = fieldCode.IndexOf(WelriTec.BookmarkStart.b("", 11));
					if (position > 1 && !char.IsWhiteSpace(fieldCode, position - 1))
					{
						fieldCode = fieldCode.Insert(position, WelriTec.BookmarkStart.b("", 11));
					}
					position = fieldCode.IndexOf(WelriTec.BookmarkStart.b("", 11));
					if (!char.IsWhiteSpace(fieldCode, position + 2))
					{
						fieldCode = fieldCode.Insert(position + 2, WelriTec.BookmarkStart.b("", 11));
					}
				}
				// After splitting on spaces, tokens are read in pairs, with the switch at even
				// indexes and its value at odd ones; for five tokens A B C D E the pairs are (A,B)
				// and (C,D), and E is ignored.
				string[] strArr = fieldCode.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				WelriTec.Fields.Symbol symbol = null;
				for (int num = 0, num2 = 1; num2 < strArr.Length; num += 2, num2 += 2)
				{
					if (strArr[num] == WelriTec.BookmarkStart.b("", 11))
					{
						// Convert.ToByte throws on a value that is not a whole number from 0 to
						// 255.
						symbol = wgl().AppendSymbol(Convert.ToByte(strArr[num2]));
					}
					// Font name and size tokens only take effect after a token has created the
					// symbol; before that, symbol is null and they are skipped.
					if (strArr[num] == WelriTec.BookmarkStart.b("", 11) && symbol != null)
					{
						symbol.FontName = strArr[num2].Replace(WelriTec.BookmarkStart.b("", 11), string.Empty);
					}
					if (strArr[num] == WelriTec.BookmarkStart.b("", 11) && symbol != null)
					{
						// Parsing with the invariant culture reads 10.5 the same way whatever the
						// thread culture is.
						symbol.CharacterFormat.FontSize = float.Parse(strArr[num2], NumberStyles.Float, CultureInfo.InvariantCulture);
					}
					if (strArr[num].StartsWith(WelriTec.BookmarkStart.b("", 11)) && strArr[num].EndsWith(WelriTec.BookmarkStart.b("", 11)) && symbol != null)
					{
						symbol.FontName = strArr[num].Replace(WelriTec.BookmarkStart.b("", 11), string.Empty);
						symbol.CharacterFormat.FontSize = float.Parse(strArr[num2], NumberStyles.Float, CultureInfo.InvariantCulture);
					}
				}
				if (symbol != null)
				{
					// The symbol's own font name is assigned after the context format, so it takes
					// precedence over any font name the context set.
					ApplyCharacterFormat(symbol.CharacterFormat, currentContext);
					symbol.CharacterFormat.FontName = symbol.FontName;
				}
				break;
			}
			case 23:
			{
				// If the last child is a BookmarkStart, it is removed before the form field is
				// appended.
				if (wgl().ChildObjects.LastItem is WelriTec.BookmarkStart)
				{
					wgl().ChildObjects.RemoveAt(wgl().ChildObjects.Count - 1);
				}
				// A null or already-bookmarked name gets the counter appended before the counter
				// is incremented. For example, Check with listDepth 2 becomes Check2 and listDepth
				// becomes 3, and a null name becomes 2.
				if (listFormat.GetName() == null || document.Bookmarks[listFormat.GetName()] != null)
				{
					listFormat.SetName(listFormat.GetName() + (listDepth++).ToString());
				}
				WelriTec.Fields.CheckBoxFormField checkBoxFormField = wgl().AppendCheckBox(listFormat.GetName(), false);
				ApplyCharacterFormat(checkBoxFormField.CharacterFormat, currentContext);
				ApplyFormFieldProperties(checkBoxFormField);
				AppendFormField(checkBoxFormField);
				break;
			}
			case 24:
			{
				if (wgl().ChildObjects.LastItem is WelriTec.BookmarkStart)
				{
					wgl().ChildObjects.RemoveAt(wgl().ChildObjects.Count - 1);
				}
				if (listFormat.GetName() == null || document.Bookmarks[listFormat.GetName()] != null)
				{
					// Text form fields use their own counter, separate from listDepth and ordinal.
					listFormat.SetName(listFormat.GetName() + (counter++).ToString());
				}
				WelriTec.Fields.TextFormField textFormField = wgl().AppendTextFormField(listFormat.GetName(), listFormat.GetDefaultText() ?? WelriTec.BookmarkStart.b("", 11));
				// A non-empty result text replaces the default text set at creation.
				if (resultText != null && resultText != string.Empty)
				{
					textFormField.TextRange.Text = resultText;
				}
				ApplyCharacterFormat(textFormField.TextRange.CharacterFormat, currentContext);
				ApplyFormFieldProperties(textFormField);
				AppendFormField(textFormField);
				break;
			}
			case 25:
			{
				if (wgl().ChildObjects.LastItem is WelriTec.BookmarkStart)
				{
					wgl().ChildObjects.RemoveAt(wgl().ChildObjects.Count - 1);
				}
				if (listFormat.GetName() == null || document.Bookmarks[listFormat.GetName()] != null)
				{
					listFormat.SetName(listFormat.GetName() + (ordinal++).ToString());
				}
				WelriTec.Fields.DropDownFormField dropDownFormField = wgl().AppendDropDownFormField(listFormat.GetName());
				for (int i = 0; i < listFormat.Items.Count; i++)
				{
					// Items whose text is null or empty are not added to the drop-down.
					if (listFormat.Items[i].Text != null && listFormat.Items[i].Text != string.Empty)
					{
						dropDownFormField.DropDownItems.Add(listFormat.Items[i].Text);
					}
				}
				ApplyCharacterFormat(dropDownFormField.CharacterFormat, currentContext);
				ApplyFormFieldProperties(dropDownFormField);
				AppendFormField(dropDownFormField);
				break;
			}
			case 26:
			{
				// Splitting on quotes puts the first quoted text at index 1. For example, X
				// "pic.png" gives ["X ", "pic.png"]. Code with fewer than two pieces appends
				// nothing.
				string[] split = fieldCode.Split(new char[] { '"' }, StringSplitOptions.RemoveEmptyEntries);
				if (split.Length <= 1)
				{
					break;
				}
				string text;
				if (split[1].Contains(WelriTec.BookmarkStart.b("", 11)))
				{
					text = whz(split[1]);
				}
				else
				{
					text = WelriTec.BookmarkStart.b("", 11) + whz(split[1]);
					// If the first path does not exist, the directory of document.FileName is
					// tried as a prefix instead.
					if (!File.Exists(text))
					{
						text = Path.GetDirectoryName(document.FileName) + WelriTec.BookmarkStart.b("", 11) + whz(split[1]);
					}
				}
				Image image = null;
				// The image source is tried in this order: a local file, then a download from an
				// absolute URI, and otherwise a manifest resource of the calling assembly.
				if (File.Exists(text))
				{
					image = Image.FromFile(text);
				}
				else if (Uri.IsWellFormedUriString(text, UriKind.Absolute))
				{
					using (WebClient webClient = new WebClient())
					{
						using (Stream stream = webClient.OpenRead(text))
						{
							image = Image.FromStream(stream);
						}
					}
				}
				else
				{
					Stream resource = Assembly.GetCallingAssembly().GetManifestResourceStream(WelriTec.BookmarkStart.b("", 11));
					image = Image.FromStream(resource);
				}
				if (image != null)
				{
					WelriTec.Fields.DocPicture docPicture = wgl().AppendPicture(image);
					// A picture wider than 1584 is scaled to the page client width, with the same
					// percentage applied to both axes so the aspect ratio stays the same. For
					// example, width 2000 and client width 500 give 500 / 2000 * 100 = 25.
					if (docPicture.Width > 1584f)
					{
						float scale = wgo().PageSetup.ClientWidth / docPicture.Width * 100f;
						docPicture.WidthScale = scale;
						docPicture.HeightScale = scale;
					}
				}
				break;
			}
			default:
				field = wgl().AppendField(resultText, WelriTec.FieldType.FieldUnknown);
				break;
		}
		if (field == null)
		{
			return;
		}
		// The cast to Field gives access to Code and FormattingString; wia receives both the raw
		// code and its normalized key.
		WelriTec.Fields.Field appendedField = (WelriTec.Fields.Field)field;
		appendedField.Code = fieldCode;
		appendedField.FormattingString = wia(fieldCode, fieldKey);
		// Only these two keys have their result refreshed right after creation.
		if (fieldKey == WelriTec.BookmarkStart.b("", 11) || fieldKey == WelriTec.BookmarkStart.b("", 11))
		{
			appendedField.RefreshResult();
		}
		ApplyCharacterFormat(field.CharacterFormat, currentContext);
		// Only page, page-count, date and time fields go on to format the text that follows them.
		if (field.Type != WelriTec.FieldType.FieldPage && field.Type != WelriTec.FieldType.FieldNumPages && field.Type != WelriTec.FieldType.FieldDate && field.Type != WelriTec.FieldType.FieldTime)
		{
			return;
		}
		// The text range is only reached when the next sibling is a FieldMark of type 0 and the
		// sibling after it is a TextRange; that range then gets the same context character format
		// as the field.
		if (appendedField.NextSibling == null
			|| appendedField.NextSibling.DocumentObjectType != WelriTec.Documents.DocumentObjectType.FieldMark
			|| ((WelriTec.Fields.FieldMark)appendedField.NextSibling).Type != 0
			|| appendedField.NextSibling.NextSibling == null
			|| appendedField.NextSibling.NextSibling.DocumentObjectType != WelriTec.Documents.DocumentObjectType.TextRange)
		{
			return;
		}
		ApplyCharacterFormat(((WelriTec.Fields.TextRange)appendedField.NextSibling.NextSibling).CharacterFormat, currentContext);
	}
}
