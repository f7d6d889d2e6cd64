// Written from its callers (the docx section readers DocxReader.ReadHeaderFooter/.ReadPageNumberStyle/.ReadSection, DocxReader.12/.ReadHeadersFooters,
// DocxReader's written half and WordposDocument): the section values they set, under the keys the binary section reader
// (SectionPropertyHandler) stores the same sprms at. The TextBoxParser rendering sets most of them through overloaded
// hashed names; its twins WordposDocument (columns, margins, page size), DocxReader.12 (element switch) and
// CharacterFormatReader.53 (notes, page numbering, line numbering, grid) give the readable names its callers use.
using System;
using WelriTec;
using WelriTec.Documents;

internal partial class SectionFormat
{
	internal const int TitlePageKey = 2040;             // sprmSFTitlePage
	internal const int NoEndnoteKey = 2100;             // sprmSFEndnote, stored inverted
	internal const int LinePitchKey = 2170;             // sprmSDyaLinePitch
	internal const int PageStartingNumberKey = 2200;    // sprmSPgnStart
	internal const int PageBordersApplyKey = 2220;      // sprmSPgbProp pgbApplyTo
	internal const int PageBordersInFrontKey = 2230;    // sprmSPgbProp pgbPageDepth == 0
	internal const int PageBorderOffsetKey = 2240;      // sprmSPgbProp pgbOffsetFrom
	internal const int GutterKey = 2312;                // sprmSDzaGutter
	internal const int VerticalAlignmentKey = 2340;     // sprmSVjc
	internal const int ColumnSpacingKey = 2370;         // sprmSDxaColumns
	internal const int ProtectFormKey = 2390;           // sprmSFProtected
	internal const int CharSpaceKey = 2420;             // sprmSDxtCharSpace
	internal const int BidiKey = 2450;                  // sprmSFBiDi

	// The page border sides (sprmSBrcTop80/Left80/Bottom80/Right80 at 2130/2140/2150/2160) in Borders' side order left,
	// top, bottom, right; a page border has no inner sides, which get keys of their own.
	private static readonly int[] PageBorderKeys = new int[] { 2140, 2130, 2150, 2160, 2165, 2166 };

	private Borders m_pageBorders;

	internal void SetRestartPageNumbering(bool value)
	{
		this[PageNumberingRestartKey] = value;
	}

	internal void SetPageStartingNumber(int value)
	{
		this[PageStartingNumberKey] = value;
	}

	internal void SetLineNumberingStep(int value)
	{
		this[LineNumberingStepKey] = value;
	}

	internal void SetLineNumberingStartValue(int value)
	{
		this[LineNumberingStartKey] = value;
	}

	internal void SetLineNumberingDistance(float value)
	{
		this[LineNumberingDistanceKey] = value;
	}

	internal void SetLinePitch(float value)
	{
		this[LinePitchKey] = value;
	}

	internal void SetGridLinePitch(float value)
	{
		SetLinePitch(value);
	}

	internal void SetCharSpace(int value)
	{
		this[CharSpaceKey] = value;
	}

	internal void SetGridCharSpace(int value)
	{
		SetCharSpace(value);
	}

	internal void SetPageWidth(float value)
	{
		this[PageWidthKey] = value;
	}

	internal void SetPageHeight(float value)
	{
		this[PageHeightKey] = value;
	}

	internal void SetHeaderDistance(float value)
	{
		HeaderDistance = value;
	}

	internal void SetFooterDistance(float value)
	{
		FooterDistance = value;
	}

	internal void SetGutter(float value)
	{
		this[GutterKey] = value;
	}

	/// <summary>The default space between text columns, in twentieths of a point (kept whole, as the binary reader keeps it).</summary>
	internal void SetColumnSpacing(float value)
	{
		this[ColumnSpacingKey] = (int)Math.Round(value);
	}

	internal void SetDifferentFirstPage(bool value)
	{
		this[TitlePageKey] = value;
	}

	internal void SetNoEndnote(bool value)
	{
		this[NoEndnoteKey] = value;
	}

	internal void SetBidi(bool value)
	{
		this[BidiKey] = value;
	}

	internal void SetProtectForm(bool value)
	{
		this[ProtectFormKey] = value;
	}

	internal void SetVerticalAlignment(PageAlignment value)
	{
		this[VerticalAlignmentKey] = value;
	}

	internal void SetPageBordersApplyType(PageBordersApplyType value)
	{
		this[PageBordersApplyKey] = value;
	}

	internal void SetPageBorderOffsetFrom(PageBorderOffsetFrom value)
	{
		this[PageBorderOffsetKey] = value;
	}

	internal void SetPageBordersInFront(bool value)
	{
		this[PageBordersInFrontKey] = value;
	}

	/// <summary>The page borders kept in this format (the section format of a tracked change keeps its own).</summary>
	internal Borders GetPageBorders()
	{
		if (m_pageBorders == null)
		{
			m_pageBorders = new Borders(this, PageBorderKeys);
		}
		return m_pageBorders;
	}

	// The rest of the overloaded setter aguz (SectionFormat.cs) the docx section reader DocxReader.ReadPageNumberStyle calls.
	internal void aguz(PageAlignment value)
	{
		SetVerticalAlignment(value);
	}

	internal void aguz(int charSpace)
	{
		SetCharSpace(charSpace);
	}

	internal void aguz(PageBorderOffsetFrom value)
	{
		SetPageBorderOffsetFrom(value);
	}

	internal void aguz(PageBordersApplyType value)
	{
		SetPageBordersApplyType(value);
	}
}
