using System.Drawing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

/// <summary>
/// The keyed format of a section (w:sectPr): page size and orientation, header and footer distances, the
/// section break and the line numbering, under the keys the section property writer and readers use. The page
/// setup of the section reads and writes its values here; margins and columns stay with the section.
/// </summary>
internal class SectionFormat : WordAttrCollection
{
	internal const int LineNumberingOnKey = 2050;
	internal const int OrientationKey = 2210;
	internal const int LineNumberingRestartKey = 2110;
	internal const int LineNumberingStepKey = 2180;
	internal const int LineNumberingStartKey = 2200;
	internal const int PageWidthKey = 2260;
	internal const int PageHeightKey = 2270;
	internal const int HeaderDistanceKey = 2320;
	internal const int FooterDistanceKey = 2330;
	internal const int BreakCodeKey = 2350;
	internal const int ColumnsKey = 2380;

	private readonly Section m_section;

	internal SectionFormat(Section section)
		: base(section != null ? section.Document : null)
	{
		m_section = section;
	}

	protected override object GetDefValue(int key)
	{
		switch (key)
		{
			case OrientationKey:
				return PageOrientation.Portrait;
			case PageWidthKey:
				return 612f;
			case PageHeightKey:
				return 792f;
			case HeaderDistanceKey:
			case FooterDistanceKey:
				return 36f;
			case BreakCodeKey:
				return SectionBreakType.NewPage;
			case LineNumberingRestartKey:
				return LineNumberingRestartMode.RestartPage;
			case LineNumberingStepKey:
				return 0;
			case LineNumberingOnKey:
				return false;
		}
		return base.GetDefValue(key);
	}

	internal object GetAttrValue(int key)
	{
		return this[key];
	}

	internal float HeaderDistance
	{
		get { return (float)this[HeaderDistanceKey]; }
		set { this[HeaderDistanceKey] = value; }
	}

	internal float FooterDistance
	{
		get { return (float)this[FooterDistanceKey]; }
		set { this[FooterDistanceKey] = value; }
	}

	internal float GetHeaderDistance()
	{
		return HeaderDistance;
	}

	internal float GetFooterDistance()
	{
		return FooterDistance;
	}

	internal float GetPageWidth()
	{
		return (float)this[PageWidthKey];
	}

	internal float GetPageHeight()
	{
		return (float)this[PageHeightKey];
	}

	/// <summary>
	/// The page margins (kept by the section's page setup).
	/// </summary>
	internal MarginsF Margins
	{
		get { return m_section.PageSetup.Margins; }
	}

	internal MarginsF GetMargins()
	{
		return Margins;
	}

	internal MarginsF GetPageMargins()
	{
		return Margins;
	}

	internal ColumnCollection GetColumns()
	{
		return m_section.Columns;
	}

	/// <summary>
	/// The number of text columns; a section without columns has one.
	/// </summary>
	internal int GetColumnCount()
	{
		return m_section.Columns.Count > 0 ? m_section.Columns.Count : 1;
	}

	internal SectionBreakType GetBreakType()
	{
		return (SectionBreakType)this[BreakCodeKey];
	}

	internal void SetBreakType(SectionBreakType value)
	{
		this[BreakCodeKey] = value;
	}

	internal SectionBreakType GetBreakCode()
	{
		return GetBreakType();
	}

	internal void SetBreakCode(SectionBreakType value)
	{
		SetBreakType(value);
	}
}
