// Written from its callers (RtfDocumentReader.BuildField: case 1 BuildEmbeddedField = table of contents, case 8 AppendHyperlink,
// case 9 AppendComplexField = merge field), after the out twins ListFormatter.10 (WriteFieldBlock,
// CollectFieldChildren, AppendHyperlinkField, AppendMergeField, ExtractFieldArgument)
// and RtfReader.11, over the reader's own names (GetCurrentParagraph, currentContext, currentPicture, GetFormattingString;
// the twin's link colour/underline state wht/whp is the reader's text colour wit and underline flag wip, as ApplyCharacterFormat reads them).
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class RtfDocumentReader
{
	private List<object> CollectFieldChildren(DocElement2 pFldchar)
	{
		List<object> pTempList = new List<object>();

		if (pFldchar != null)
		{
			BuildField(pFldchar);
			pTempList = pFldchar.GetChildren();

			if ((pTempList.Count > 1) && (pTempList[1] is DocElement2) && (pFldchar.GetFieldType() != WelriTec.FieldType.FieldTOC))
			{
				pTempList = CollectFieldChildren(pTempList[1] as DocElement2);
			}
		}
		return pTempList;
	}

	private void BuildEmbeddedField(DocElement2 pFldchar)
	{
		int pSwitchIndex;
		List<object> pTempList;

		currentParagraph = new Paragraph(document);
		ResetParagraphFormat(GetCurrentParagraph().Format);

		string pFieldValue = pFldchar.GetCode().Substring(5);

		TableOfContent tocField = new TableOfContent(document, pFieldValue);
		document.TOC = tocField;
		tocField.FormattingString = pFieldValue;
		AddDocumentObject(tocField);

		GetCurrentParagraph().IsTOCPara = true;

		FieldMark fldMarkSep = new FieldMark(document, FieldMarkType.FieldSeparator);
		AddDocumentObject(fldMarkSep);
		tocField.TOCField.Separator = fldMarkSep;

		for (pSwitchIndex = 0; pSwitchIndex < pFldchar.GetChildren().Count; pSwitchIndex++)
		{
			if (pSwitchIndex > 1)
			{
				currentParagraph = new Paragraph(document);
				ResetParagraphFormat(GetCurrentParagraph().Format);
			}

			if (pFldchar.GetChildren()[pSwitchIndex] is DocElement2)
			{
				CopyParagraphFormat((pFldchar.GetChildren()[pSwitchIndex] as DocElement2).GetParagraphFormat(), GetCurrentParagraph().Format);
				CollectFieldChildren(pFldchar.GetChildren()[pSwitchIndex] as DocElement2);
				AppendParagraphs(GetCurrentParagraph());
			}
			else if (pFldchar.GetChildren()[pSwitchIndex] is FieldResult)
			{
				CopyParagraphFormat(pFldchar.GetParagraphFormat(), GetCurrentParagraph().Format);

				pTempList = (pFldchar.GetChildren()[pSwitchIndex] as FieldResult).GetEntries();
				int pIndex = 0;
				while (pIndex < pTempList.Count)
				{
					if (!(pTempList[pIndex] is string))
					{
						AddDocumentObject(pTempList[pIndex] as IDocumentObject);
					}
					else
					{
						WelriTec.Fields.TextRange pTxtRange = new WelriTec.Fields.TextRange(document);
						pTxtRange.Text = pTempList[pIndex] as string;
						ApplyCharacterFormat(pTxtRange.CharacterFormat, pFldchar.GetFormats()[pSwitchIndex]);
						AddDocumentObject(pTxtRange);
					}
					pIndex++;
				}
			}
		}
		FieldMark end = new FieldMark(document, FieldMarkType.FieldEnd);
		AddDocumentObject(end);
	}

	private void AppendComplexField(string pFormatValue, string pTitleValue)
	{
		string pvalue = pTitleValue.Replace('«'.ToString(), string.Empty).Replace('»'.ToString(), string.Empty);
		MergeField pMryfld = GetCurrentParagraph().AppendField(pvalue, WelriTec.FieldType.FieldMergeField) as MergeField;
		pMryfld.Text = pTitleValue;
		pMryfld.Code = pFormatValue;
		pMryfld.FormattingString = GetFormattingString(pFormatValue);
		ApplyCharacterFormat(pMryfld.CharacterFormat, currentContext);
	}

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

	private void AppendHyperlink(string pFormatValue, string pTitleValue, string rtfDataFieldTag)
	{
		int lcValue = pFormatValue.IndexOf(BookmarkStart.b("'\\", 6)) + 1;
		string pHref = null;

		pHref = ExtractFieldArgument(pFormatValue);
		var fld = GetCurrentParagraph().AppendField(pTitleValue, WelriTec.FieldType.FieldHyperlink) as WelriTec.Fields.Field;
		fld.Code = pFormatValue;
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
			if (currentPicture != null)
			{
				pHyperlink.PictureToDisplay = currentPicture;
				currentPicture = null;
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
					ApplyCharacterFormat(text.CharacterFormat, currentContext);
					text.CharacterFormat.SetTextColor(RtfColor.ConvertToColor(currentContext.wit));
					if (currentContext.wip == FlagValue.On)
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
		ApplyCharacterFormat(pHyperlink.Field.CharacterFormat, currentContext);
	}
}

/// <summary>
/// The paragraph format a field group starts in (BuildEmbeddedField copies it to the table-of-contents paragraphs). The out
/// rendering's field start (ListFormatter.16, \field) sets it; no built piece of RtfDocumentReader starts a field group yet,
/// so it stays null (CopyParagraphFormat then copies nothing). Same names as the out ListFormatter field block (drop one
/// of the two if that block comes into the build).
/// </summary>
internal partial class DocElement2
{
	private WelriTec.Formatting.ParagraphFormat paragraphFormat;

	public WelriTec.Formatting.ParagraphFormat GetParagraphFormat() { return paragraphFormat; }
	public void SetParagraphFormat(WelriTec.Formatting.ParagraphFormat format) { paragraphFormat = format; }
}
