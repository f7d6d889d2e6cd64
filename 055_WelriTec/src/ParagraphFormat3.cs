/*
 * Holds paragraph and style settings as plain assembly-visible fields with no logic, so callers
 * set and read them directly.
 */
using WelriTec;
using WelriTec.Collections;

internal class ParagraphFormat3
{
	internal TextBody2 Style;

	internal int Level;

	internal bool KeepNext;

	internal bool KeepLines;

	internal int OutlineLevel;

	internal string Name;

	internal string BasedOn;

	internal string NextStyle;

	internal string Link;

	internal TabCollection Tabs;

	internal string FontName;

	internal string FontSize;

	internal string FontColor;

	internal string Highlight;

	internal string Shading;

	internal string Spacing;

	internal bool Hidden;

	internal string Border;

	internal string Frame;

	internal string Language;

	internal string Caption;

	internal string Alignment;

	internal string Justification;

	internal string Shadow;

	internal string Outline;

	internal string Emphasis;

	internal ListNumbering Numbering;

	/// <summary>
	/// Multiple is the only initial value set explicitly; every other field keeps its type's
	/// default until assigned.
	/// </summary>
	internal LineSpacingRule LineRule = LineSpacingRule.Multiple;

	internal ParagraphFormat3()
	{
		// Style is created here, so it is non-null right after construction.
		Style = new TextBody2();
	}
}
