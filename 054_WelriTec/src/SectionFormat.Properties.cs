using System;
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
internal partial class SectionFormat : WordAttrCollection
{
	internal const int PageNumberingRestartKey = 2050;
	internal const int OrientationKey = 2210;
	internal const int LineNumberingRestartKey = 2110;
	internal const int LineNumberingStepKey = 2120;
	internal const int LineNumberingStartKey = 2180;
	internal const int PageWidthKey = 2260;
	internal const int PageHeightKey = 2270;
	internal const int HeaderDistanceKey = 2320;
	internal const int FooterDistanceKey = 2330;
	internal const int BreakCodeKey = 2030;
	internal const int ColumnsKey = 2380;
	internal const int ColumnCountKey = 2350;
	internal const int PageNumberStyleKey = 2010;
	internal const int LineBetweenKey = 2060;
	internal const int EqualWidthKey = 2360;
	internal const int LineNumberingDistanceKey = 2400;
	internal const int TextDirectionKey = 2440;

	private readonly Section m_section;

	internal SectionFormat(Section section)
		: base(section != null ? section.Document : null)
	{
		m_section = section;
	}

	/// <summary>A section format not yet given to a section (the binary and RTF section readers build one per section).</summary>
	internal SectionFormat(Document doc)
		: base(doc)
	{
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
			case LineNumberingStartKey:
				return 0;
			case PageNumberingRestartKey:
			case LineBetweenKey:
				return false;
			case EqualWidthKey:
				return true;
			case PageNumberStyleKey:
				return PageNumberStyle.Arabic;
			case LineNumberingDistanceKey:
				return 0f;
			case TextDirectionKey:
				return TextDirection.TopToBottom;
		}
		return base.GetDefValue(key);
	}

	internal object GetAttrValue(int key)
	{
		return this[key];
	}

	/// <summary>
	/// Sets a section property under its key (the binary and RTF section readers' form of SetAttr).
	/// </summary>
	internal void SetProperty(int key, object value)
	{
		SetAttr(key, value);
	}

	internal void SetValue(int key, object value)
	{
		SetAttr(key, value);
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

	/// <summary>
	/// The text columns kept under key 2380, else those of the section; null for a format without either.
	/// </summary>
	internal ColumnCollection GetColumns()
	{
		ColumnCollection columns = HasKey(ColumnsKey) ? this[ColumnsKey] as ColumnCollection : null;
		if (columns == null && m_section != null)
		{
			columns = m_section.Columns;
		}
		return columns;
	}

	/// <summary>
	/// The number of text columns: those of the column collection, else the count kept under key 2350; a section
	/// without columns has one.
	/// </summary>
	internal int GetColumnCount()
	{
		ColumnCollection columns = GetColumns();
		if (columns != null && columns.Count > 0)
		{
			return columns.Count;
		}
		if (HasValue(ColumnCountKey) && this[ColumnCountKey] is int)
		{
			return Math.Max(1, (int)this[ColumnCountKey]);
		}
		return 1;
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

	internal void SetSectionBreakType(SectionBreakType value)
	{
		SetBreakType(value);
	}

	// The document grid type (w:docGrid/@w:type; [MS-DOC] sprmSClm), the key the binary section readers set.
	internal const int GridTypeKey = 2430;

	internal void SetGridType(GridPitchType value)
	{
		this[GridTypeKey] = value;
	}

	internal void SetBreakCode(SectionBreakType value)
	{
		SetBreakType(value);
	}

	internal PageOrientation GetOrientation()
	{
		return (PageOrientation)this[OrientationKey];
	}

	internal void SetOrientation(PageOrientation value)
	{
		this[OrientationKey] = value;
	}

	// The docx/WordML section readers (DocxReader.ReadPageNumberStyle/.ReadSection, ParagraphRunHelper) set each value through one overloaded
	// name, chosen by the value's type.
	internal void aguz(PageOrientation value)
	{
		SetOrientation(value);
	}

	internal void aguz(SectionBreakType value)
	{
		SetBreakCode(value);
	}

	internal void aguz(PageNumberStyle value)
	{
		PageNumberStyle = value;
	}

	internal void aguz(TextDirection value)
	{
		TextDirection = value;
	}

	internal void aguz(LineNumberingRestartMode value)
	{
		this[LineNumberingRestartKey] = value;
	}

	internal PageNumberStyle PageNumberStyle
	{
		get { return (PageNumberStyle)this[PageNumberStyleKey]; }
		set { this[PageNumberStyleKey] = value; }
	}

	internal PageNumberStyle GetPageNumberStyle()
	{
		return PageNumberStyle;
	}

	internal void SetPageNumberStyle(PageNumberStyle value)
	{
		PageNumberStyle = value;
	}

	internal TextDirection TextDirection
	{
		get { return (TextDirection)this[TextDirectionKey]; }
		set { this[TextDirectionKey] = value; }
	}

	internal TextDirection GetTextDirection()
	{
		return TextDirection;
	}

	internal void SetTextDirection(TextDirection value)
	{
		TextDirection = value;
	}

	/// <summary>
	/// The distance of the line numbers from the text, in points.
	/// </summary>
	internal float GetLineNumberingDistance()
	{
		return (float)this[LineNumberingDistanceKey];
	}

	/// <summary>
	/// Whether a line is drawn between the text columns.
	/// </summary>
	internal bool GetLineBetween()
	{
		return (bool)this[LineBetweenKey];
	}

	internal void SetLineBetween(bool value)
	{
		this[LineBetweenKey] = value;
	}

	internal bool GetEqualWidth()
	{
		return (bool)this[EqualWidthKey];
	}

	internal void SetEqualWidth(bool value)
	{
		this[EqualWidthKey] = value;
	}
}
