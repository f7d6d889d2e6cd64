/*
 * Helpers for the RTF reader that turn field code text and form-field data into document objects:
 * backslash-separated text, merge fields, hyperlinks, a table of contents and pictures decoded
 * from hex. Several methods work on the reader's shared state, appending to the paragraph returned
 * by ᜬ() and reading `currentFormat`, `formData`, `currentSection` and the pending picture fields.
 * Hyperlinks and pictures pass a picture between calls: a web link takes `pendingPicture`, and a
 * picture read while `isCharacterOpen` is set is held in `currentPicture` instead of being added.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using WelriTec;

internal partial class RtfDocumentReader {
	private string FormatPlain(string text) {
		return FormatSegments(text, false);
	}

	/// <summary>
	/// Trims the input, splits it on backslashes, trims spaces from each part and joins the parts
	/// with a separator only between neighbours. For example, " a \ b " becomes "a \ b", which
	/// splits into "a " and " b" and yields "a", the separator, then "b". With keepEmptyEntries
	/// false, "a\\b" gives two parts; with it true it gives three, including an empty middle one.
	/// </summary>
	private string FormatSegments(string text, bool keepEmptyEntries) {
		text = text.Trim();
		if (string.IsNullOrEmpty(text)) {
			return string.Empty;
		}

		StringBuilder builder = new StringBuilder();
		string[] parts;
		if (keepEmptyEntries) {
			parts = text.Split(new char[] { '\\' });
		} else {
			parts = text.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
		}

		int count = parts.Length;
		for (int index = 0; index < count; index++) {
			builder.Append(parts[index].Trim(new char[] { ' ' }));
			if (count > 1 && index < count - 1) {
				builder.Append(BookmarkStart.b("", 0));
			}
		}

		return builder.ToString();
	}

	/// <summary>
	/// Builds the field, then returns its child list. If the second child is itself a field and
	/// this field is not a TOC, it recurses into that child, so the innermost list wins. A null
	/// field returns an empty list, and a list with one entry or fewer is returned as is.
	/// </summary>
	private List<object> CollectFieldChildren(sprῇ field) {
		List<object> children = new List<object>();
		if (field == null) {
			return children;
		}

		BuildField(field);
		children = field.ᜇ();
		if (children.Count <= 1) {
			return children;
		}

		if (!(children[1] is sprῇ)) {
			return children;
		}

		if (field.ᜆ() == FieldType.FieldTOC) {
			return children;
		}

		children = CollectFieldChildren(children[1] as sprῇ);
		return children;
	}

	private string RemoveText(string text, string value) {
		string result = string.Empty;
		result = text.Replace(value, string.Empty);
		return result.Trim();
	}

	/// <summary>
	/// Returns the code from the first occurrence of the marker to the end, marker included, or an
	/// empty string when the marker is absent.
	/// </summary>
	private string GetFormattingString(string code) {
		string result = string.Empty;
		int index = code.IndexOf(BookmarkStart.b("", 9));
		if (index > -1) {
			result = code.Substring(index);
		}

		return result;
	}

	private void ApplyDropDownForm(DropDownFormField field) {
		field.DefaultDropDownValue = formData.ᜐ;
	}

	private void ApplyTextForm(TextFormField field) {
		// Uses the form text when it is present. Otherwise it falls back to the literal "false"
		// when the maximum length is 0 or at least 5, the length of "false". For example, null
		// text with a maximum length of 3 gives an empty default.
		if (formData.ᜊ() != null || formData.ᜋ() >= "false".Length || formData.ᜋ() == 0) {
			field.DefaultText = formData.ᜊ() != null ? formData.ᜊ() : "false";
		} else {
			field.DefaultText = string.Empty;
		}

		// Only a positive length is copied, so the field keeps its own maximum otherwise.
		if (formData.ᜋ() > 0) {
			field.MaximumLength = formData.ᜋ();
		}

		field.StringFormat = formData.ᜂ() != null ? formData.ᜂ() : string.Empty;
	}

	private void ApplyCheckBoxForm(CheckBoxFormField field) {
		field.SizeType = formData.ᜀ();
		field.CheckBoxSize = formData.ᜃ();
		field.Checked = formData.ᜄ();
	}

	private void ApplyFormFieldCommon(FormField field) {
		// The name is assigned only when no bookmark with that name already exists in the
		// document.
		if (formData.ᜎ() != null && document.Bookmarks[formData.ᜎ()] == null) {
			field.Name = formData.ᜎ();
		}

		field.Help = formData.ᜆ();
		field.StatusBarHelp = formData.ᜌ();
		field.MacroOnStart = formData.ᜍ();
		field.MacroOnEnd = formData.ᜈ();
		field.Enabled = formData.ᜁ();
		field.CalculateOnExit = formData.ᜅ();
	}

	private void AppendMergeField(string code, string text) {
		// The field is appended with the « and » marks stripped, but `Text` keeps them as read.
		MergeField mergeField = ᜬ().AppendField(text.Replace('«'.ToString(), string.Empty).Replace('»'.ToString(), string.Empty), FieldType.FieldMergeField) as MergeField;
		mergeField.Text = text;
		mergeField.Code = code;
		mergeField.FormattingString = GetFormattingString(code);
		ApplyCharacterFormat(mergeField.CharacterFormat, currentFormat);
	}

	/// <summary>
	/// Rebuilds a TOC field. It first drops as many trailing section paragraphs as the field has
	/// children, then writes the TOC object, a separator, one paragraph per child from the third
	/// child on, and the end mark. Children 0 and 1 share the first paragraph.
	/// </summary>
	private void AppendFieldNodes(sprῇ field) {
		int count = currentSection.Paragraphs.Count;
		for (int index = count - 1; index >= count - field.ᜇ().Count; index--) {
			currentSection.Paragraphs.RemoveAt(index);
		}

		ApplyBreakCharacterFormat(new Paragraph(document));
		DisableWidowControl(ᜬ().Format);
		// The first five characters of the field code are skipped to form the TOC name; a shorter
		// code throws.
		string name = field.ᜅ().Substring(5);
		TableOfContent tableOfContent = new TableOfContent(document, name);
		document.TOC = tableOfContent;
		tableOfContent.FormattingString = name;
		AddObject(tableOfContent);
		ᜬ().IsTOCPara = true;
		FieldMark separator = new FieldMark(document, FieldMarkType.FieldSeparator);
		AddObject(separator);

		for (int index = 0; index < field.ᜇ().Count; index++) {
			if (index > 1) {
				ApplyBreakCharacterFormat(new Paragraph(document));
				DisableWidowControl(ᜬ().Format);
			}

			if (field.ᜇ()[index] is sprῇ) {
				CopyParagraphFormat((field.ᜇ()[index] as sprῇ).ᜂ(), ᜬ().Format);
				// The returned list is not used; the call is made so the child field gets built.
				CollectFieldChildren(field.ᜇ()[index] as sprῇ);
				ApplyTabStops(ᜬ());
			}
		}

		FieldMark fieldEnd = new FieldMark(document, FieldMarkType.FieldEnd);
		AddObject(fieldEnd);
	}

	private void AppendHyperlink(string code, string text) {
		// The target is the text between the first and last occurrences of the marker. When the
		// marker is not found, it is the whole code with the marker removed.
		int start = code.IndexOf("1") + 1;
		int end = code.LastIndexOf("1");
		string target = null;
		if (start != 0 || end != -1) {
			target = code.Substring(start, end - start);
		} else {
			target = code.Replace("1", string.Empty).Trim();
		}

		IField field = ᜬ().AppendField(text, FieldType.FieldHyperlink);
		(field as Field).Code = code;
		Hyperlink hyperlink = new Hyperlink(field as Field);

		if (target.StartsWith("1")) {
			hyperlink.Type = HyperlinkType.EMailLink;
			hyperlink.Uri = target;
		} else if (target.StartsWith("1") || target.StartsWith("1") || target.StartsWith("1") || target.StartsWith("1")) {
			hyperlink.Type = HyperlinkType.WebLink;
			hyperlink.Uri = target;
			// A pending picture is attached only to a web link and is cleared after use, so it
			// cannot carry over to a later hyperlink.
			if (pendingPicture != null) {
				hyperlink.PictureToDisplay = pendingPicture;
				pendingPicture = null;
			}
		} else if (code.Substring(0, start + 1).Contains("1") || code.Substring(0, start + 1).Contains("1")) {
			hyperlink.Type = HyperlinkType.Bookmark;
			hyperlink.BookmarkName = target;
		} else {
			hyperlink.Type = HyperlinkType.FileLink;
			hyperlink.FilePath = target;
		}

		IDocumentObject current = hyperlink.Field;
		// When the field is followed by a mark of type 0, that mark is skipped and every text
		// range up to the field end gets the current format. Colour and underline are then set
		// explicitly as Single or None.
		if (current.NextSibling != null
			&& current.NextSibling.DocumentObjectType == DocumentObjectType.FieldMark
			&& (current.NextSibling as FieldMark).Type == 0) {
			current = current.NextSibling.NextSibling;
			while (current != null) {
				if (current.DocumentObjectType == DocumentObjectType.TextRange) {
					TextRange textRange = current as TextRange;
					ApplyCharacterFormat(textRange.CharacterFormat, currentFormat);
					textRange.CharacterFormat.TextColor = currentFormat.TextColor;
					if (currentFormat.IsUnderlined != ThreeState.True) {
						textRange.CharacterFormat.UnderlineStyle = UnderlineStyle.None;
					} else {
						textRange.CharacterFormat.UnderlineStyle = UnderlineStyle.Single;
					}
				}

				if (current.DocumentObjectType == DocumentObjectType.FieldMark
					&& (current as FieldMark).Type == FieldMarkType.FieldEnd) {
					break;
				}

				current = current.NextSibling;
			}
		}

		ApplyCharacterFormat(hyperlink.Field.CharacterFormat, currentFormat);
	}

	/// <summary>
	/// Only 4, 8 and 24 bits are mapped; any other depth, 32 included, falls back to 1 bpp indexed.
	/// </summary>
	private PixelFormat GetPixelFormat(int bitsPerPixel) {
		if (bitsPerPixel == 4) {
			return PixelFormat.Format4bppIndexed;
		}

		if (bitsPerPixel == 8) {
			return PixelFormat.Format8bppIndexed;
		}

		if (bitsPerPixel == 24) {
			return PixelFormat.Format24bppRgb;
		}

		return PixelFormat.Format1bppIndexed;
	}

	private void AppendPicture2(string data) {
		// In relative-size or header context no picture object is created. The raw bytes are
		// stored under key 4111 only when the context is a header with a caption.
		if (imageLayout.IsRelativeSize || isHeaderContext) {
			if (isHeaderContext && hasCaption) {
				gih.ᜀ(4111, (object)HexToBytes(data));
			}
		} else {
			DocPicture docPicture = LoadPicture(data);
			if (gih != null) {
				if ((gih.ជ() && !gih.dvm()) || hasPendingBody) {
					// A trailing ExportContext that is not a group shape is removed, and the new
					// picture takes its header flag.
					object lastItem = ᜬ().LastItem;
					if (lastItem is ExportContext
						&& (lastItem as ExportContext).ᜃ().dtx() != WelriTec.Fields.Shape.ShapeType.Group) {
						docPicture.IsHeaderPicture = gih.dwd();
						ᜬ().Items.RemoveAt(ᜬ().Items.Count - 1);
					}
				}
			}

			if (isCharacterOpen) {
				currentPicture = docPicture;
			} else {
				AddObject(docPicture);
			}
		}

		// Runs on every path, so the picture data is marked as consumed even when no picture was
		// created.
		isPictureDataValid = false;
	}

	private byte[] HexToBytes(string hex) {
		hex = hex.Replace(BookmarkStart.b("", 7), string.Empty);
		hex = hex.Replace(BookmarkStart.b("", 7), string.Empty);
		hex = hex.Replace(BookmarkStart.b("", 7), string.Empty);
		// An odd trailing digit is ignored by the integer division. For example, "0aff" yields
		// 0x0A and 0xFF, and a non-hex pair makes int.Parse throw.
		byte[] bytes = new byte[hex.Length / 2];
		int position = 0;
		for (int index = 0; index < hex.Length / 2; index++) {
			string pair = hex.Substring(index * 2, 2);
			int value = int.Parse(pair, NumberStyles.HexNumber);
			bytes[position++] = Convert.ToByte(value);
		}

		tokenizer.ᜁ(false);
		return bytes;
	}
}
