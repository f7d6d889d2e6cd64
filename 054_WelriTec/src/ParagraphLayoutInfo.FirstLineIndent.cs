// Data half of the paragraph layout data (ParagraphLayoutInfo.2.cs): the values its initializers store and the layouters and renderer read, written from those callers.
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class ParagraphLayoutInfo
{
	// Margins (outer spacing: left indent, spacing before (top) and after (bottom), in points) and Paddings are the
	// layout data's own (LayoutContainer2).

	internal float FirstLineIndent { get; set; }

	internal float SpacingBefore { get; set; }

	internal float SpacingAfter { get; set; }

	internal float LineSpacing { get; set; }

	internal LineSpacingRule LineSpacingRule { get; set; }

	internal bool KeepLines { get; set; }

	internal bool KeepWithNext { get; set; }

	internal bool WidowControl { get; set; }

	internal bool AutoSpaceDE { get; set; }

	internal bool AutoSpaceDN { get; set; }

	/// <summary>
	/// Alignment from the paragraph format.
	/// </summary>
	internal WelriTec.Documents.HorizontalAlignment ParagraphAlignment { get; set; }

	/// <summary>
	/// Alignment the layouter applies (mirrored for right-to-left paragraphs).
	/// </summary>
	internal Spire.Layouting.HorizontalAlignment HorizontalAlignment { get; set; }

	internal bool IsAjustLayoutHeight { get; set; }

	internal bool IsRestartPageLayout { get; set; }

	internal bool IsSectionBreak { get; set; }

	internal SectionBreakType SectionBreak { get; set; }

	internal bool PageBreakAfter { get; set; }

	internal bool NextPageBreakBefore { get; set; }

	internal bool BreakAfter { get; set; }

	internal bool DrawTopBorder { get; set; }

	internal bool DrawBottomBorder { get; set; }

	// List label of a numbered or bulleted paragraph.
	internal int ListLevelNumber { get; set; }

	internal string ListText { get; set; }

	internal CharacterFormat ListCharacterFormat { get; set; }

	internal float ListLabelSpace { get; set; }

	internal float TabPosition { get; set; }

	internal ListNumberAlignment NumberAlignment { get; set; }

	internal bool HasPictureBullet { get; set; }

	internal DocPicture PictureBullet { get; set; }

	// Names the page renderer (FontResolver) reads the list label by.
	internal string pcp()
	{
		return ListText;
	}

	internal CharacterFormat pct()
	{
		return ListCharacterFormat;
	}

	internal bool pby()
	{
		return HasPictureBullet;
	}

	internal DocPicture pcy()
	{
		return PictureBullet;
	}

	// Method-style names the column balancer, paginator and ParagraphLayouter.8 read these flags under.
	internal bool IsKeepWithNext()
	{
		return KeepWithNext;
	}

	// Any break after the paragraph (its own page break after, a section break, the next paragraph's break before): the twin
	// PageLayouter.5 reads it as paq, the value ParagraphLayoutFormatter sets last (par), not its page-break-after (pal).
	internal bool HasPageBreakAfter()
	{
		return BreakAfter;
	}

	internal LineSpacingRule GetLineSpacingRule()
	{
		return LineSpacingRule;
	}
}
