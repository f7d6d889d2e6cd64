/// <summary>
/// Groups many writer values in assembly-visible fields and has no logic of its own, so other code
/// sets and reads them directly. Only borders and lineSpacingRule start with values other than
/// their type defaults.
/// </summary>
internal class WriterState
{
	internal LineStyle3 borders;

	internal int outlineLevel;

	internal bool keepWithNext;

	internal bool keepTogether;

	internal float spaceBefore;

	internal string styleName;

	internal string alignment;

	internal string fontName;

	internal string fontSize;

	internal WelriTec.Collections.TabCollection tabs;

	internal string color;

	internal string backColor;

	internal string highlightColor;

	internal string lineSpacing;

	internal WelriTec.LineSpacingRule lineSpacingRule = WelriTec.LineSpacingRule.Multiple;

	internal string caption;

	internal string language;

	internal bool widowControl;

	internal string bookmarkId;

	internal string bookmarkName;

	internal string hyperlink;

	internal string comment;

	internal string author;

	internal string label;

	internal string description;

	internal string reference;

	internal string source;

	internal int columnIndex;

	internal FormatRevision2 headerFooter;

	internal WriterState()
	{
		// borders is never null on a new instance, while tabs, headerFooter and the string fields
		// start null.
		borders = new LineStyle3();
	}
}
