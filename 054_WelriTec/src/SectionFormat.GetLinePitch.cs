// Written from its callers (the docx section writers DocxPackageWriter.GetFieldCode/.WriteGridSettings): the section values
// they read, under the keys the section readers set them at (the docx section readers; the binary SectionPropertyHandler).
// The hashed getters of that rendering are joined by value to the WordML twin DocumentXmlWriter.54/.55/.56, which reads
// the same values through PageSetup; a key nothing set reads as the w:sectPr default (ECMA-376 17.6).
using WelriTec;
using WelriTec.Documents;

internal partial class SectionFormat
{
	private T GetValueOrDefault<T>(int key, T defaultValue)
	{
		object value = this[key];
		return value != null ? (T)value : defaultValue;
	}

	/// <summary>The document grid's line pitch, in points (0: no grid).</summary>
	internal float GetLinePitch()
	{
		return GetValueOrDefault(LinePitchKey, 0f);
	}

	internal GridPitchType GetGridType()
	{
		return GetValueOrDefault(GridTypeKey, GridPitchType.NoGrid);
	}

	/// <summary>The document grid's character spacing (w:docGrid/@w:charSpace).</summary>
	internal int GetCharSpace()
	{
		return GetValueOrDefault(CharSpaceKey, 0);
	}

	/// <summary>
	/// The value kept under key 2390 as the readers store it: w:formProt negated, so true when the section is NOT
	/// protected (the writers set it against !Section.ProtectForm).
	/// </summary>
	internal bool GetProtectForm()
	{
		return GetValueOrDefault(ProtectFormKey, false);
	}

	internal PageBorderOffsetFrom GetPageBorderOffsetFrom()
	{
		return GetValueOrDefault(PageBorderOffsetKey, PageBorderOffsetFrom.Text);
	}

	internal PageBordersApplyType GetPageBordersApplyType()
	{
		return GetValueOrDefault(PageBordersApplyKey, PageBordersApplyType.AllPages);
	}

	/// <summary>The page border stands in front of the text (w:pgBorders/@w:zOrder front, the default).</summary>
	internal bool GetPageBordersInFront()
	{
		return GetValueOrDefault(PageBordersInFrontKey, true);
	}

	internal bool GetRestartPageNumbering()
	{
		return GetValueOrDefault(PageNumberingRestartKey, false);
	}

	internal int GetPageStartingNumber()
	{
		return GetValueOrDefault(PageStartingNumberKey, 1);
	}

	internal LineNumberingRestartMode GetLineNumberingRestartMode()
	{
		return GetValueOrDefault(LineNumberingRestartKey, LineNumberingRestartMode.RestartPage);
	}

	internal int GetLineNumberingStartValue()
	{
		return GetValueOrDefault(LineNumberingStartKey, 0);
	}

	internal int GetLineNumberingStep()
	{
		return GetValueOrDefault(LineNumberingStepKey, 0);
	}

	internal PageAlignment GetVerticalAlignment()
	{
		return GetValueOrDefault(VerticalAlignmentKey, PageAlignment.Top);
	}

	internal bool GetDifferentFirstPage()
	{
		return GetValueOrDefault(TitlePageKey, false);
	}

	internal bool GetBidi()
	{
		return GetValueOrDefault(BidiKey, false);
	}
}
