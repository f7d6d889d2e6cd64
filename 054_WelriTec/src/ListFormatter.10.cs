/*
 * Part of the ListFormatter class that turns parsed field data into document objects. It splits
 * text ranges into new paragraphs at a delimiter, builds merge, hyperlink and table-of-contents
 * fields, and copies form-field settings from the shared fieldContext. Most builders append to the
 * paragraph returned by wfl() and format text from activeBlock, so both must be set before they
 * run. Small string helpers cut switch and argument text out of field codes for the field
 * builders.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Interface;
using System.Drawing.Imaging;
using System.Drawing;
using WelriTec.Documents;
using System.Reflection;
using WelriTec.Collections;

internal partial class ListFormatter : IDisposable
{
	#region Private Methods

	/// <summary>
	/// Splits a text range at the first uud marker, after turning utg markers into uud and line
	/// feeds into carriage returns. Text before the marker stays in the range, and the rest goes
	/// into a clone placed in a new paragraph. The method then recurses on that clone, so each
	/// marker adds one paragraph to Paragraphs.
	/// </summary>
	private void SplitRangeAtMarker(WelriTec.Fields.TextRange pTxtRange, WelriTec.Fields.Field pFld)
	{
		int pIndex;
		string text;
		string pTxtAfter;
		WelriTec.Fields.TextRange textAfter;

		text = string.Empty;
		text = pTxtRange.Text.Replace(Delimiters.utg, Delimiters.uud);
		text = text.Replace('\n', '\r');
		if (text.Contains(Delimiters.uud))
		{
			pIndex = text.IndexOf(Delimiters.uud);
			// Keeps everything after the first character of the marker's position.
			pTxtAfter = text.Substring(pIndex + 1);
			textAfter = pTxtRange.Clone() as WelriTec.Fields.TextRange;
			// Example: for "ab", the marker, then "cd" (pIndex 2), the range keeps "ab" and the
			// clone gets "cd". If the marker is first and nothing follows, neither range is
			// changed here.
			if (pIndex > 0)
			{
				textAfter.Text = pTxtAfter;
				pTxtRange.Text = text.Substring(0, pIndex);
			}
			else if (pTxtAfter != string.Empty)
			{
				textAfter.Text = pTxtAfter;
				pTxtRange.Text = string.Empty;
			}

			Paragraph pParaAfter = pTxtRange.OwnerParagraph;
			// The owner paragraph is cloned so the new paragraph keeps its settings; adnk runs on
			// the clone before it is added and receives textAfter.
			Paragraph pPara = pParaAfter.Clone() as Paragraph;
			pPara.adnk();
			Paragraphs.Add(pPara);
			pPara.Items.Add(textAfter);

			// When the whole text was only the marker, both halves are emptied and the split
			// leaves an empty paragraph.
			if (text == Delimiters.uud)
			{
				pTxtRange.Text = string.Empty;
				textAfter.Text = string.Empty;
			}

			ParagraphItemCollection pColl = pParaAfter.Items;
			if (pColl != null)
			{
				// If pTxtRange is not in the collection, IndexOf gives -1, so adly starts at
				// position 0.
				int pPos = pColl.IndexOf(pTxtRange);
				pPara.adly(pColl, pPos + 1, pFld);
			}

			// Recursion stops once the moved text contains no marker.
			SplitRangeAtMarker(textAfter, pFld);
		}
	}

	private Image LoadEmbeddedImage()
	{
		string pName = BookmarkStart.b("'", 7);
		Assembly pAssembly = Assembly.GetCallingAssembly();
		Stream st = pAssembly.GetManifestResourceStream(pName);
		// The stream is left open, as Image.FromStream needs it for the lifetime of the image.
		return Image.FromStream(st);
	}

	/// <summary>
	/// Decodes a result string only for hyperlink fields; every other field type, null or empty
	/// input, and a decoded buffer of 68 bytes or fewer give an empty string. For a 100-byte
	/// buffer, 32 bytes starting at index 44 are read as ASCII, and the marker is then removed from
	/// that text.
	/// </summary>
	private string ExtractFieldResult(String pvalue, FieldType pFiledType)
	{
		string pStrvalue = string.Empty;
		if (!String.IsNullOrEmpty(pvalue))
		{
			if (pvalue.Contains(BookmarkStart.b("'\\", 11)))
			{
				// Cuts the value 48 characters past the last marker occurrence, so at least that
				// many characters must remain or Substring throws.
				pvalue = pvalue.Substring(0, pvalue.LastIndexOf(BookmarkStart.b("'\\", 11)) + 48);
			}

			byte[] buffer = XmlReaderFactory.cmj(pvalue);
			if (pFiledType == WelriTec.FieldType.FieldHyperlink)
			{
				int currOffset = 68;
				if (buffer.Length > currOffset)
				{
					int pCount = buffer.Length - currOffset;
					byte[] strB = new byte[pCount];
					System.Array.Copy(buffer, 44, strB, 0, pCount);
					pStrvalue = Encoding.ASCII.GetString(strB, 0, pCount).Replace(BookmarkStart.b("'\\", 11), string.Empty);
				}
			}
		}
		return pStrvalue;
	}

	/// <summary>
	/// Parses without keeping empty segments between backslashes.
	/// </summary>
	private string ParseFieldText(string pfieldValue)
	{
		return BuildSwitchString(pfieldValue, false);
	}

	/// <summary>
	/// Trims the value, splits it on backslashes, trims spaces from each part and rejoins the parts
	/// with the separator string. With blnOption true, empty parts are kept, so a leading backslash
	/// in "\x" yields the separator followed by "x". With false, the same input yields only "x".
	/// Null or blank input returns an empty string.
	/// </summary>
	private string BuildSwitchString(string pfieldValue, bool blnOption)
	{
		int pCounter = 0;
		StringBuilder generalFormat;
		string[] pFormatValues;

		if (pfieldValue != null)
		{
			pfieldValue = pfieldValue.Trim();
		}

		if (!String.IsNullOrEmpty(pfieldValue))
		{
			generalFormat = new StringBuilder();

			if (blnOption)
			{
				pFormatValues = pfieldValue.Split('\\');
			}
			else
			{
				pFormatValues = pfieldValue.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
			}

			for (pCounter = 0; pCounter < pFormatValues.Length; pCounter++)
			{
				generalFormat.Append(pFormatValues[pCounter].Trim(new char[] { ' ' }));
				// The separator goes only between parts, never after the last one.
				if (pCounter < pFormatValues.Length - 1)
				{
					generalFormat.Append(BookmarkStart.b("'\\", 14));
				}
			}

			return generalFormat.ToString();
		}
		return string.Empty;
	}

	/// <summary>
	/// Inserts the element as a field, then returns its children. When the second child is itself
	/// an element and the field is not a TOC, it recurses into that child, inserting it too, and
	/// returns the innermost list. Null input gives an empty list.
	/// </summary>
	private List<object> CollectFieldChildren(DocElement2 pFldchar)
	{
		List<object> pTempList = new List<object>();

		if (pFldchar != null)
		{
			InsertDocumentField(pFldchar);
			pTempList = pFldchar.wng();

			if ((pTempList.Count > 1) && (pTempList[1] is DocElement2) && (pFldchar.wni() != WelriTec.FieldType.FieldTOC))
			{
				pTempList = CollectFieldChildren(pTempList[1] as DocElement2);
			}
		}
		return pTempList;
	}

	private string StripSubstring(string pFormat, string pvalue)
	{
		string pStr = string.Empty;
		// String.Replace throws on an empty pvalue, so callers must pass a non-empty substring.
		pStr = pFormat.Replace(pvalue, string.Empty);

		return pStr.Trim();
	}

	/// <summary>
	/// Returns the text from the first marker occurrence to the end, marker included, or an empty
	/// string when the marker is absent.
	/// </summary>
	private string ExtractTrailingArgument(string pformatString)
	{
		string pStrFormat = string.Empty;
		int pIndex = 0;

		pIndex = pformatString.IndexOf(BookmarkStart.b("'\\", 6));
		if (pIndex > -1)
		{
			pStrFormat = pformatString.Substring(pIndex);
		}

		return pStrFormat;
	}

	private void ApplyDropDownDefault(DropDownFormField pDropDown)
	{
		pDropDown.DefaultDropDownValue = fieldContext.GetDefaultResult();
	}

	private void ApplyTextFormField(TextFormField pTextField)
	{
		string pDefaultText = BookmarkStart.b("", 14);

		// The default text is cleared only when the context has none and a nonzero maximum length
		// is shorter than the fallback text; for example, a limit of 3 drops a longer fallback. A
		// limit of 0 keeps the fallback, and MaximumLength is left unset.
		if (fieldContext.GetDefaultText() == null && fieldContext.GetMaxLength() < pDefaultText.Length && fieldContext.GetMaxLength() != 0)
		{
			pTextField.DefaultText = string.Empty;
		}
		else
		{
			pTextField.DefaultText = fieldContext.GetDefaultText() != null ? fieldContext.GetDefaultText() : pDefaultText;
		}

		if (fieldContext.GetMaxLength() > 0)
		{
			pTextField.MaximumLength = fieldContext.GetMaxLength();
		}

		pTextField.StringFormat = fieldContext.GetFormat() != null ? fieldContext.GetFormat() : string.Empty;
	}

	private void ApplyCheckBoxFormField(CheckBoxFormField pCheckBox)
	{
		pCheckBox.SizeType = fieldContext.GetSizeType();
		pCheckBox.CheckBoxSize = fieldContext.GetCheckBoxSize();
		pCheckBox.Checked = fieldContext.GetChecked();
	}

	private void ApplyFormFieldCommon(FormField pFormField)
	{
		// The name is assigned only when no bookmark already uses it.
		if (fieldContext.GetName() != null && document.Bookmarks[fieldContext.GetName()] == null)
		{
			pFormField.Name = fieldContext.GetName();
		}

		pFormField.Help = fieldContext.GetHelpText();
		pFormField.StatusBarHelp = fieldContext.GetStatusText();
		pFormField.MacroOnStart = fieldContext.GetEntryMacro();
		pFormField.MacroOnEnd = fieldContext.GetExitMacro();
		pFormField.Enabled = fieldContext.GetEnabled();
		pFormField.CalculateOnExit = fieldContext.GetCalculateOnExit();
	}

	private void AppendMergeField(string pFormatValue, string pTitleValue)
	{
		// The field name has its guillemets stripped, while the displayed text keeps them.
		string pvalue = pTitleValue.Replace('«'.ToString(), string.Empty).Replace('»'.ToString(), string.Empty);
		MergeField pMryfld = wfl().AppendField(pvalue, WelriTec.FieldType.FieldMergeField) as MergeField;
		pMryfld.Text = pTitleValue;
		pMryfld.Code = pFormatValue;
		pMryfld.FormattingString = ExtractTrailingArgument(pFormatValue);
		ApplyCharacterFormat(pMryfld.CharacterFormat, activeBlock);
	}

	/// <summary>
	/// Builds a table of contents in a fresh paragraph and registers it as document.TOC. It appends
	/// a separator mark, then writes each child, and closes with a FieldEnd mark in whichever
	/// paragraph is current. Children 0 and 1 share the first paragraph, and from index 2 each
	/// child starts a new one.
	/// </summary>
	private void WriteFieldBlock(DocElement2 pFldchar)
	{
		int pSwitchIndex;
		List<object> pTempList;

		currentParagraph = new Paragraph(document);
		DisableWidowControl(wfl().Format);

		// Drops the first five characters of the code, so the code must be at least that long.
		string pFieldValue = pFldchar.GetCode().Substring(5);

		TableOfContent tocField = new TableOfContent(document, pFieldValue);
		document.TOC = tocField;
		tocField.FormattingString = pFieldValue;
		AppendItem(tocField);

		wfl().IsTOCPara = true;

		FieldMark fldMarkSep = new FieldMark(document, FieldMarkType.FieldSeparator);
		AppendItem(fldMarkSep);
		tocField.TOCField.Separator = fldMarkSep;

		for (pSwitchIndex = 0; pSwitchIndex < pFldchar.wng().Count; pSwitchIndex++)
		{
			if (pSwitchIndex > 1)
			{
				currentParagraph = new Paragraph(document);
				DisableWidowControl(wfl().Format);
			}

			if (pFldchar.wng()[pSwitchIndex] is DocElement2)
			{
				// Nested elements get their own paragraph format, their field children, and are
				// appended to the body.
				CopyParagraphFormat((pFldchar.wng()[pSwitchIndex] as DocElement2).wnj(), wfl().Format);
				CollectFieldChildren(pFldchar.wng()[pSwitchIndex] as DocElement2);
				AppendParagraphToBody(wfl());
			}
			else if (pFldchar.wng()[pSwitchIndex] is FieldResult)
			{
				// Result entries use the block's own paragraph format and go into the current
				// paragraph.
				CopyParagraphFormat(pFldchar.wnj(), wfl().Format);

				pTempList = (pFldchar.wng()[pSwitchIndex] as FieldResult).GetEntries();
				int pIndex = 0;
				while (pIndex < pTempList.Count)
				{
					if (!(pTempList[pIndex] is string))
					{
						AppendItem(pTempList[pIndex] as IDocumentObject);
					}
					else
					{
						WelriTec.Fields.TextRange pTxtRange = new WelriTec.Fields.TextRange(document);
						pTxtRange.Text = pTempList[pIndex] as string;
						// Formats are indexed by child position, so GetFormats needs an entry for
						// each result child.
						ApplyCharacterFormat(pTxtRange.CharacterFormat, pFldchar.GetFormats()[pSwitchIndex]);
						AppendItem(pTxtRange);
					}
					pIndex++;
				}
			}
		}
		FieldMark end = new FieldMark(document, FieldMarkType.FieldEnd);
		AppendItem(end);
	}

	/// <summary>
	/// Returns the text between the first and last marker occurrences, or everything after the only
	/// occurrence. With no marker, the whole value is returned trimmed, and null or empty input
	/// gives null. Example: markers at 4 and 10 give pIndex 5 and Substring(5, 5).
	/// </summary>
	private string ExtractFieldArgument(string pFormatValue)
	{
		int pIndex;
		int lastIndex;
		string pStrNew = null;

		if (!String.IsNullOrEmpty(pFormatValue))
		{
			pIndex = pFormatValue.IndexOf(BookmarkStart.b("'\\", 16)) + 1;
			lastIndex = pFormatValue.LastIndexOf(BookmarkStart.b("'\\", 16));

			if (pIndex == 0 && lastIndex == -1)
			{
				pStrNew = pFormatValue.Replace(BookmarkStart.b("'\\", 16), string.Empty).Trim();
			}
			else if (lastIndex > pIndex)
			{
				pStrNew = pFormatValue.Substring(pIndex, lastIndex - pIndex);
			}
			else
			{
				pStrNew = pFormatValue.Substring(pIndex);
			}
		}

		return pStrNew;
	}

	/// <summary>
	/// Appends a hyperlink field whose target comes from ExtractFieldArgument, replaced by
	/// rtfDataFieldTag when that is non-empty and different. The target's prefix picks the link
	/// type, with bookmark, then file link, as fallbacks. pHref is used without a null check, so
	/// pFormatValue must be non-empty.
	/// </summary>
	private void AppendHyperlinkField(string pFormatValue, string pTitleValue, string rtfDataFieldTag)
	{
		int lcValue = pFormatValue.IndexOf(BookmarkStart.b("'\\", 6)) + 1;
		string pHref = null;

		pHref = ExtractFieldArgument(pFormatValue);
		var fld = wfl().AppendField(pTitleValue, WelriTec.FieldType.FieldHyperlink) as WelriTec.Fields.Field;
		fld.Code = pFormatValue;
		fld.RtfDataFieldTag = rtfDataFieldTag;
		Hyperlink pHyperlink = new Hyperlink(fld);

		if (!string.IsNullOrEmpty(rtfDataFieldTag) && !pHref.Equals(rtfDataFieldTag))
		{
			pHref = rtfDataFieldTag;
		}

		if (pHref.StartsWith(BookmarkStart.b("'\\", 6)))
		{
			pHyperlink.Type = HyperlinkType.EMailLink;
			pHyperlink.Uri = pHref;
		}
		else if (pHref.StartsWith(BookmarkStart.b("'\\", 6))
			|| pHref.StartsWith(BookmarkStart.b("'\\", 6))
			|| pHref.StartsWith(BookmarkStart.b("'\\", 6))
			|| pHref.StartsWith(BookmarkStart.b("'\\", 6)))
		{
			pHyperlink.Type = HyperlinkType.WebLink;
			pHyperlink.Uri = pHref;
			// A pending picture is attached only to a web link and then cleared so it is used
			// once.
			if (pendingPicture != null)
			{
				pHyperlink.PictureToDisplay = pendingPicture;
				pendingPicture = null;
			}
		}
		else if (pFormatValue.Substring(0, lcValue + 1).Contains(BookmarkStart.b("'\\", 6))
			|| pFormatValue.Substring(0, lcValue + 1).Contains(BookmarkStart.b("'\\", 6)))
		{
			pHyperlink.Type = HyperlinkType.Bookmark;
			pHyperlink.BookmarkName = pHref;
		}
		else
		{
			pHyperlink.Type = HyperlinkType.FileLink;
			pHyperlink.FilePath = pHref;
		}

		IDocumentObject obj = pHyperlink.Field;
		// Result runs are formatted only when the field is directly followed by a mark of the
		// default FieldMarkType. The walk starts after that mark and stops at the FieldEnd mark or
		// the last sibling.
		if (obj.NextSibling != null
			&& obj.NextSibling.DocumentObjectType == DocumentObjectType.FieldMark
			&& (obj.NextSibling as FieldMark).Type == default(FieldMarkType))
		{
			obj = obj.NextSibling.NextSibling;
			while (obj != null)
			{
				if (obj.DocumentObjectType == DocumentObjectType.TextRange)
				{
					WelriTec.Fields.TextRange text = obj as WelriTec.Fields.TextRange;
					ApplyCharacterFormat(text.CharacterFormat, activeBlock);
					text.CharacterFormat.SetTextColor(RtfColor.ConvertToColor(activeBlock.wht));
					// Underline is Single only when whp is On; any other mode removes it.
					if (activeBlock.whp == LinkUnderlineMode.On)
					{
						text.CharacterFormat.UnderlineStyle = UnderlineStyle.Single;
					}
					else
					{
						text.CharacterFormat.UnderlineStyle = UnderlineStyle.None;
					}
				}

				if (obj.DocumentObjectType == DocumentObjectType.FieldMark
					&& (obj as FieldMark).Type == FieldMarkType.FieldEnd)
				{
					break;
				}

				obj = obj.NextSibling;
			}
		}
		ApplyCharacterFormat(pHyperlink.Field.CharacterFormat, activeBlock);
	}

	/// <summary>
	/// Maps 4, 8 and 24 bits per pixel to their pixel formats; any other value gives 1bpp indexed.
	/// </summary>
	private System.Drawing.Imaging.PixelFormat PixelFormatFor(int pByte)
	{
		switch (pByte)
		{
			case 4: return System.Drawing.Imaging.PixelFormat.Format4bppIndexed;
			case 8: return System.Drawing.Imaging.PixelFormat.Format8bppIndexed;
			case 24: return System.Drawing.Imaging.PixelFormat.Format24bppRgb;
		}
		return System.Drawing.Imaging.PixelFormat.Format1bppIndexed;
	}
	#endregion
}
