/*
 * Turns one parsed field element into document objects in the current paragraph. The trimmed field
 * code's uppercase prefix is looked up in a shared table, built on first use, that maps it to a
 * kind from 0 to 33, and the kind picks a branch. Most branches append a generic field of a fixed
 * type. Others build ruby text, hyperlinks, merge fields, symbols, form fields or pictures
 * directly. All branches use the activeBlock format chosen at the start, and the form-field
 * branches also read fieldContext. Only branches that yield an IField object reach the shared
 * tail, which copies code, formatting string and lock/dirty flags onto it.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;

internal partial class ListFormatter : IDisposable
{
	/// <summary>
	/// Reads the result (the first child, when it is a FieldResult) and the code of the element,
	/// then appends whatever the matched kind needs to the current paragraph.
	/// </summary>
	private void InsertDocumentField(DocElement2 A_0)
	{
		// buffer is null when the element has no children or its first child is not a FieldResult.
		// Every later use checks for that.
		FieldResult buffer = A_0.GetChildren().Count > 0 ? A_0.GetChildren()[0] as FieldResult : null;
		string code = A_0.GetCode().Trim();
		string text = string.Empty;
		// text stays empty unless the first result item is a string, so a picture result gives
		// empty text to the generic fields.
		if (buffer != null && buffer.GetItems().Count > 0 && buffer.GetItems()[0] is string)
		{
			text = buffer.GetItems()[0].ToString();
		}
		// The result's own format is preferred whenever the result has items. Either way, the
		// chosen formats list must have at least one entry or indexing throws.
		if (buffer != null && buffer.GetItems().Count > 0)
		{
			this.activeBlock = buffer.GetFormats()[0];
		}
		else
		{
			this.activeBlock = A_0.GetFormats()[0];
		}
		IField field = null;
		// A null prefix leaves kind at -1, which falls to the default FieldUnknown branch.
		string prefix = this.GetUpperPrefix(code);
		int kind = -1;
		if (prefix != null)
		{
			// The table is built once and stored in the static LookupTables.FieldCodeIndexes, so
			// later calls reuse it. Its capacity of 34 matches the entries 0 to 33.
			if (LookupTables.FieldCodeIndexes == null)
			{
				Dictionary<string, int> index = new Dictionary<string, int>(34);
				index.Add(WelriTec.BookmarkStart.b("", 19), 0);
				index.Add(WelriTec.BookmarkStart.b("", 19), 1);
				index.Add(WelriTec.BookmarkStart.b("", 19), 2);
				index.Add(WelriTec.BookmarkStart.b("", 19), 3);
				index.Add(WelriTec.BookmarkStart.b("", 19), 4);
				index.Add(WelriTec.BookmarkStart.b("", 19), 5);
				index.Add(WelriTec.BookmarkStart.b("", 19), 6);
				index.Add(WelriTec.BookmarkStart.b("", 19), 7);
				index.Add(WelriTec.BookmarkStart.b("", 19), 8);
				index.Add(WelriTec.BookmarkStart.b("", 19), 9);
				index.Add(WelriTec.BookmarkStart.b("", 19), 10);
				index.Add(WelriTec.BookmarkStart.b("", 19), 11);
				index.Add(WelriTec.BookmarkStart.b("", 19), 12);
				index.Add(WelriTec.BookmarkStart.b("", 19), 13);
				index.Add(WelriTec.BookmarkStart.b("", 19), 14);
				index.Add(WelriTec.BookmarkStart.b("", 19), 15);
				index.Add(WelriTec.BookmarkStart.b("", 19), 16);
				index.Add(WelriTec.BookmarkStart.b("", 19), 17);
				index.Add(WelriTec.BookmarkStart.b("", 19), 18);
				index.Add(WelriTec.BookmarkStart.b("", 19), 19);
				index.Add(WelriTec.BookmarkStart.b("", 19), 20);
				index.Add(WelriTec.BookmarkStart.b("", 19), 21);
				index.Add(WelriTec.BookmarkStart.b("", 19), 22);
				index.Add(WelriTec.BookmarkStart.b("", 19), 23);
				index.Add(WelriTec.BookmarkStart.b("", 19), 24);
				index.Add(WelriTec.BookmarkStart.b("", 19), 25);
				index.Add(WelriTec.BookmarkStart.b("", 19), 26);
				index.Add(WelriTec.BookmarkStart.b("", 19), 27);
				index.Add(WelriTec.BookmarkStart.b("", 19), 28);
				index.Add(WelriTec.BookmarkStart.b("", 19), 29);
				index.Add(WelriTec.BookmarkStart.b("", 19), 30);
				index.Add(WelriTec.BookmarkStart.b("", 19), 31);
				index.Add(WelriTec.BookmarkStart.b("", 19), 32);
				index.Add(WelriTec.BookmarkStart.b("", 19), 33);
				LookupTables.FieldCodeIndexes = index;
			}
			// TryGetValue sets kind to 0 on a miss, so -1 is restored to reach the default branch
			// instead of case 0.
			if (!LookupTables.FieldCodeIndexes.TryGetValue(prefix, out kind))
			{
				kind = -1;
			}
		}
		// The ruby branch of case 0 and cases 1, 8, 9 and 28 to 32 leave field null, so the method
		// returns before the shared tail.
		switch (kind)
		{
		case 0:
			// Ruby annotations parse the untrimmed code and are appended as a separate item, not
			// as a field.
			if (A_0.IsRubyText())
			{
				RubyAnnotation ruby = new RubyAnnotation(this.document);
				this.ApplyCharacterFormat(ruby.CharacterFormat, this.activeBlock);
				ruby.ParseFieldCode(A_0.GetCode());
				this.AppendItem(ruby);
			}
			else
			{
				field = this.CurrentParagraph().AppendField(text, FieldType.FieldUnknown);
			}
			break;
		case 1:
			this.WriteFieldBlock(A_0);
			break;
		case 2:
			// The paragraph's current item count is passed as the position where the field's items
			// begin.
			field = this.BuildField(A_0, this.CurrentParagraph().Items.Count);
			break;
		case 3:
			field = this.CurrentParagraph().AppendField(text, FieldType.FieldSequence);
			break;
		case 4:
			field = this.CurrentParagraph().AppendField(text, FieldType.FieldDocVariable);
			break;
		case 5:
			field = this.CurrentParagraph().AppendField(text, FieldType.FieldPage);
			break;
		case 6:
			field = this.CurrentParagraph().AppendField(text, FieldType.FieldPageRef);
			break;
		case 7:
			field = this.CurrentParagraph().AppendField(text, FieldType.FieldNumPages);
			break;
		case 8:
		{
			// The nested IncludePicture's result picture wins over the element's own result
			// picture. When neither exists, pendingPicture keeps its earlier value.
			DocElement2 nested = A_0.GetChildren().Count > 0 ? A_0.GetChildren()[0] as DocElement2 : null;
			FieldResult nestedBuffer = null;
			if (nested != null && nested.GetFieldType() == FieldType.FieldIncludePicture && nested.GetChildren().Count > 0)
			{
				nestedBuffer = nested.GetChildren()[0] as FieldResult;
			}
			if (nestedBuffer != null && nestedBuffer.GetItems().Count > 0 && nestedBuffer.GetItems()[0] is DocPicture)
			{
				this.pendingPicture = nestedBuffer.GetItems()[0] as DocPicture;
			}
			else if (buffer != null && buffer.GetItems().Count > 0 && buffer.GetItems()[0] is DocPicture)
			{
				this.pendingPicture = buffer.GetItems()[0] as DocPicture;
			}
			string result = this.ExtractFieldResult(A_0.GetRawText(), FieldType.FieldHyperlink);
			this.AppendHyperlinkField(code, text, result);
			break;
		}
		case 9:
			this.AppendMergeField(code, text);
			break;
		case 10:
			field = this.CurrentParagraph().AppendField(text, FieldType.FieldNext);
			break;
		case 11:
			field = this.CurrentParagraph().AppendField(text, FieldType.FieldNextIf);
			break;
		case 12:
			field = this.CurrentParagraph().AppendField(text, FieldType.FieldPrintDate);
			break;
		case 13:
			field = this.CurrentParagraph().AppendField(text, FieldType.FieldCreateDate);
			break;
		case 14:
			field = this.CurrentParagraph().AppendField(text, FieldType.FieldFileName);
			break;
		case 15:
			field = this.CurrentParagraph().AppendField(text, FieldType.FieldAutoTextList);
			break;
		case 16:
			field = this.CurrentParagraph().AppendField(text, FieldType.FieldAuthor);
			break;
		case 17:
			field = this.CurrentParagraph().AppendField(text, FieldType.FieldComments);
			break;
		case 18:
			field = this.CurrentParagraph().AppendField(text, FieldType.FieldKeyWord);
			break;
		case 19:
			field = this.CurrentParagraph().AppendField(text, FieldType.FieldAutoNum);
			break;
		case 20:
			field = this.CurrentParagraph().AppendField(text, FieldType.FieldNumWords);
			break;
		case 21:
			field = this.CurrentParagraph().AppendField(text, FieldType.FieldInfo);
			break;
		case 22:
			field = this.CurrentParagraph().AppendField(text, FieldType.FieldAutoText);
			break;
		case 23:
			field = this.CurrentParagraph().AppendField(text, FieldType.FieldSaveDate);
			break;
		case 24:
			field = this.BuildIfField(A_0);
			break;
		case 25:
			field = this.CurrentParagraph().AppendField(text, FieldType.FieldDate);
			break;
		case 26:
			field = this.CurrentParagraph().AppendField(text, FieldType.FieldTime);
			break;
		case 27:
			field = this.CurrentParagraph().AppendField(text, FieldType.FieldRef);
			break;
		case 28:
		{
			// The code is normalized by inserting text so that each switch and its value become
			// separate space-delimited tokens. A switch's value is then always the token after it.
			if (code.Contains(WelriTec.BookmarkStart.b("", 19)) && code.Length > 6 && !char.IsWhiteSpace(code, 6))
			{
				code = code.Insert(6, WelriTec.BookmarkStart.b("", 19));
			}
			if (code.Contains(WelriTec.BookmarkStart.b("", 19)))
			{
				int fontPos = code.IndexOf(WelriTec.BookmarkStart.b("", 19));
				if (fontPos > 1 && !char.IsWhiteSpace(code, fontPos - 1))
				{
					code = code.Insert(fontPos, WelriTec.BookmarkStart.b("", 19));
				}
				fontPos = code.IndexOf(WelriTec.BookmarkStart.b("", 19));
				// After any insertion the marker is located again, because the earlier insert
				// shifted its index. The character two positions after it must be whitespace.
				if (!char.IsWhiteSpace(code, fontPos + 2))
				{
					code = code.Insert(fontPos + 2, WelriTec.BookmarkStart.b("", 19));
				}
			}
			if (code.Contains(WelriTec.BookmarkStart.b("", 19)))
			{
				int sizePos = code.IndexOf(WelriTec.BookmarkStart.b("", 19));
				if (sizePos > 1 && !char.IsWhiteSpace(code, sizePos - 1))
				{
					code = code.Insert(sizePos, WelriTec.BookmarkStart.b("", 19));
				}
				sizePos = code.IndexOf(WelriTec.BookmarkStart.b("", 19));
				if (!char.IsWhiteSpace(code, sizePos + 2))
				{
					code = code.Insert(sizePos + 2, WelriTec.BookmarkStart.b("", 19));
				}
			}
			// The tokens are walked in pairs (0,1), (2,3) and so on. With five tokens, for
			// example, the pairs are (0,1) and (2,3), and the fifth token is ignored.
			string[] array = code.Split(new char[]
			{
				' '
			}, StringSplitOptions.RemoveEmptyEntries);
			Symbol symbol = null;
			int num2 = 0;
			int num3 = 1;
			while (num3 < array.Length)
			{
				if (array[num2] == WelriTec.BookmarkStart.b("", 19))
				{
					// Convert.ToByte accepts only a decimal value from 0 to 255. A value such as
					// "300" throws OverflowException, and a non-number throws FormatException.
					symbol = this.CurrentParagraph().AppendSymbol(Convert.ToByte(array[num3]));
				}
				// Font and size are applied only once an earlier pair has appended the symbol.
				if (array[num2] == WelriTec.BookmarkStart.b("", 19) && symbol != null)
				{
					symbol.FontName = array[num3].Replace(WelriTec.BookmarkStart.b("", 19), string.Empty);
				}
				if (array[num2] == WelriTec.BookmarkStart.b("", 19) && symbol != null)
				{
					symbol.CharacterFormat.FontSize = float.Parse(array[num3], NumberStyles.Float, CultureInfo.InvariantCulture);
				}
				// A token carrying the font name inside its own delimiters is followed by the size
				// token, so one pair sets both properties.
				if (array[num2].StartsWith(WelriTec.BookmarkStart.b("", 19)) && array[num2].EndsWith(WelriTec.BookmarkStart.b("", 19)) && symbol != null)
				{
					symbol.FontName = array[num2].Replace(WelriTec.BookmarkStart.b("", 19), string.Empty);
					symbol.CharacterFormat.FontSize = float.Parse(array[num3], NumberStyles.Float, CultureInfo.InvariantCulture);
				}
				num2 += 2;
				num3 += 2;
			}
			this.ApplyCharacterFormat(symbol.CharacterFormat, this.activeBlock);
			// The font name is copied after ApplyCharacterFormat, so the symbol's parsed font
			// takes precedence over the block format.
			symbol.CharacterFormat.FontName = symbol.FontName;
			break;
		}
		case 29:
		{
			// The checkbox is named from fieldContext and starts unchecked before its form-field
			// settings are applied. Its End is linked to the end mark appended after it.
			CheckBoxFormField checkBox = this.CurrentParagraph().AppendCheckBox(this.fieldContext.GetName(), false);
			this.ApplyCharacterFormat(checkBox.CharacterFormat, this.activeBlock);
			this.ApplyFormFieldCommon(checkBox);
			this.ApplyCheckBoxFormField(checkBox);
			FieldMark checkBoxEnd = new FieldMark(this.document, FieldMarkType.FieldEnd);
			checkBox.End = checkBoxEnd;
			this.AppendItem(checkBoxEnd);
			break;
		}
		case 30:
		{
			Paragraph paragraph = this.CurrentParagraph();
			string name = this.fieldContext.GetName();
			// The default text falls back to a fixed string when fieldContext has none.
			string defaultText = this.fieldContext.GetDefaultText() != null ? this.fieldContext.GetDefaultText() : WelriTec.BookmarkStart.b("", 19);
			TextFormField textField = paragraph.AppendTextFormField(name, defaultText);
			textField.TextFieldType = this.fieldContext.GetTextFieldType();
			// Non-empty parsed result text replaces the default in the field's text range.
			if (text != null && text != string.Empty)
			{
				textField.TextRange.Text = text;
			}
			this.ApplyCharacterFormat(textField.TextRange.CharacterFormat, this.activeBlock);
			this.ApplyFormFieldCommon(textField);
			this.ApplyTextFormField(textField);
			// The separator, result range and end mark are appended in that order after the field.
			this.AppendItem(new FieldMark(this.document, FieldMarkType.FieldSeparator));
			TextRange resultRange = new TextRange(this.document);
			// An empty parsed text uses fieldContext's default text here, with no fallback string.
			resultRange.Text = string.IsNullOrEmpty(text) ? this.fieldContext.GetDefaultText() : text;
			this.ApplyCharacterFormat(resultRange.CharacterFormat, this.activeBlock);
			this.CurrentParagraph().ChildObjects.Add(resultRange);
			FieldMark textFieldEnd = new FieldMark(this.document, FieldMarkType.FieldEnd);
			textField.End = textFieldEnd;
			this.AppendItem(textFieldEnd);
			break;
		}
		case 31:
		{
			DropDownFormField dropDown = this.CurrentParagraph().AppendDropDownFormField(this.fieldContext.GetName());
			// Items with empty or null text are skipped, so dropdown indexes can differ from
			// fieldContext.Items indexes.
			for (int i = 0; i < this.fieldContext.Items.Count; i++)
			{
				if (this.fieldContext.Items[i].Text != null && this.fieldContext.Items[i].Text != string.Empty)
				{
					dropDown.DropDownItems.Add(this.fieldContext.Items[i].Text);
				}
			}
			this.ApplyCharacterFormat(dropDown.CharacterFormat, this.activeBlock);
			this.ApplyCharacterFormat(dropDown.CharacterFormat, this.activeBlock);
			this.ApplyFormFieldCommon(dropDown);
			this.ApplyDropDownDefault(dropDown);
			FieldMark dropDownEnd = new FieldMark(this.document, FieldMarkType.FieldEnd);
			dropDown.End = dropDownEnd;
			this.AppendItem(dropDownEnd);
			break;
		}
		case 32:
		{
			// The first quoted part is segments[1] only when text precedes the quote. Empty
			// entries are removed, so code that begins with a quote, such as "a.png", yields one
			// segment and no picture.
			string[] segments = code.Split(new char[]
			{
				'"'
			}, StringSplitOptions.RemoveEmptyEntries);
			if (segments.Length <= 1)
			{
				break;
			}
			string path;
			// When the first candidate path is not an existing file, the name is tried again
			// relative to the document's directory.
			if (segments[1].Contains(WelriTec.BookmarkStart.b("", 19)))
			{
				path = this.ParseFieldText(segments[1]);
			}
			else
			{
				path = WelriTec.BookmarkStart.b("", 19) + this.ParseFieldText(segments[1]);
				if (!File.Exists(path))
				{
					path = Path.GetDirectoryName(this.document.FileName) + WelriTec.BookmarkStart.b("", 19) + this.ParseFieldText(segments[1]);
				}
			}
			Image image = null;
			DocPicture fallback = null;
			// Sources are tried in order: a local file, then a download from an absolute URI, then
			// the embedded image.
			if (File.Exists(path))
			{
				image = Image.FromFile(path);
			}
			else if (Uri.IsWellFormedUriString(path, UriKind.Absolute))
			{
				using (WebClient client = new WebClient())
				{
					try
					{
						using (Stream stream = client.OpenRead(path))
						{
							image = Image.FromStream(stream);
						}
					}
					catch (Exception)
					{
						// On a download failure the element's own picture is preferred. The
						// embedded image is loaded only when the element has none.
						fallback = A_0.GetPicture();
						if (fallback == null)
						{
							image = this.LoadEmbeddedImage();
						}
					}
				}
			}
			else
			{
				image = this.LoadEmbeddedImage();
			}
			if (image != null)
			{
				DocPicture picture = this.CurrentParagraph().AppendPicture(image);
				// Pictures wider than 1584 are scaled to the page client width as a percentage. A
				// client width of 468 and a picture width of 1872, for example, give 25. Both axes
				// get the same scale, which keeps the aspect ratio.
				if (picture.Width > 1584f)
				{
					float scale = this.CurrentSection().PageSetup.ClientWidth / picture.Width * 100f;
					picture.WidthScale = scale;
					picture.HeightScale = scale;
				}
			}
			else if (fallback != null)
			{
				// The fallback picture object is added to the items as it is.
				this.CurrentParagraph().Items.Add(fallback);
			}
			break;
		}
		case 33:
			field = this.CurrentParagraph().AppendField(text, FieldType.FieldIncludeText);
			break;
		default:
			field = this.CurrentParagraph().AppendField(text, FieldType.FieldUnknown);
			break;
		}
		if (field == null)
		{
			return;
		}
		Field docField = field as Field;
		// The stored code is the untrimmed original, while the formatting string is taken from the
		// trimmed and possibly modified code.
		docField.Code = A_0.GetCode();
		docField.FormattingString = this.ExtractTrailingArgument(code);
		docField.IsLocked = A_0.IsLocked();
		docField.IsDirty = A_0.IsDirty();
		// Code flags are refreshed only for these two prefixes.
		if (prefix == WelriTec.BookmarkStart.b("", 19) || prefix == WelriTec.BookmarkStart.b("", 19))
		{
			docField.UpdateCodeFlags();
		}
		this.ApplyCharacterFormat(field.CharacterFormat, this.activeBlock);
		// When the field is followed by a separator and then a text range, the result range gets
		// the same format before being split at the field marker.
		if (docField.NextSibling is FieldMark && (docField.NextSibling as FieldMark).Type == FieldMarkType.FieldSeparator && docField.NextSibling.NextSibling != null && docField.NextSibling.NextSibling.DocumentObjectType == DocumentObjectType.TextRange)
		{
			TextRange fieldResult = docField.NextSibling.NextSibling as TextRange;
			this.ApplyCharacterFormat(fieldResult.CharacterFormat, this.activeBlock);
			this.SplitRangeAtMarker(fieldResult, docField);
		}
	}
}
