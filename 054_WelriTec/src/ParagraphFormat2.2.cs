/*
 * Holds paragraph formatting as plain mutable fields that callers read and write directly, with no
 * logic beyond the starting values set in the constructor.
 */
using WelriTec;
using WelriTec.Collections;

internal class ParagraphFormat2
{
	internal BorderSettings Borders;

	internal int OutlineLevel;

	internal bool KeepWithNext;

	internal bool KeepTogether;

	internal float LineSpacingValue;

	internal string Style;

	internal string Alignment;

	internal string LeftIndent;

	internal string RightIndent;

	internal TabCollection Tabs;

	internal string FirstLineIndent;

	internal string SpaceBefore;

	internal string SpaceAfter;

	internal string Font;

	internal LineSpacingRule LineSpacingMode;

	internal string FontSize;

	internal string Color;

	internal bool HasHighlight;

	internal string Highlight;

	internal string Shading;

	internal string Caption;

	internal string Heading;

	internal string Language;

	internal string CustomValue1;

	internal string CustomValue2;

	internal string CustomValue3;

	internal string CustomValue4;

	internal int CustomNumber;

	internal FormatRevision2 Revision;

	/// <summary>
	/// Only Borders and LineSpacingMode get values here. Every other field keeps its default of
	/// null, zero or false, so readers must handle unset strings and a null Tabs or Revision.
	/// </summary>
	internal ParagraphFormat2()
	{
		this.Borders = new BorderSettings();
		this.LineSpacingMode = LineSpacingRule.Multiple;
	}
}
