/*
 * Fills in a default value for each listed paragraph property by calling the base class's setter
 * once per DmlParagraphPropertiesIds key in the constructor. A static constructor builds the
 * instance that Instance returns, so callers can share one prepared set without repeating these
 * calls.
 */
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;

internal class DmlParagraphDefaults : spr3388
{
	private static readonly DmlParagraphDefaults instance;

	public DmlParagraphDefaults()
	{
		// Each call stores one property id with its value; the constructor order does not matter,
		// since every id is distinct.
		base.__n6b86b273ff34fce19d6b804e(DmlParagraphPropertiesIds.Alignment, DmlTextAlignment.Center);

		base.__n6b86b273ff34fce19d6b804e(DmlParagraphPropertiesIds.DefaultTabSize, 914400);
		base.__n6b86b273ff34fce19d6b804e(DmlParagraphPropertiesIds.IsEastAsianLineBreakAllowed, true);
		base.__n6b86b273ff34fce19d6b804e(DmlParagraphPropertiesIds.FontAlignment, DmlFontAlignment.Baseline);
		base.__n6b86b273ff34fce19d6b804e(DmlParagraphPropertiesIds.IsHangingPunctuationAllowed, false);
		base.__n6b86b273ff34fce19d6b804e(DmlParagraphPropertiesIds.TextIdentation, 0);
		base.__n6b86b273ff34fce19d6b804e(DmlParagraphPropertiesIds.IsLatinLineBreakAllowed, 0);
		base.__n6b86b273ff34fce19d6b804e(DmlParagraphPropertiesIds.LeftMargin, 0);
		base.__n6b86b273ff34fce19d6b804e(DmlParagraphPropertiesIds.RightMargin, 0);
		base.__n6b86b273ff34fce19d6b804e(DmlParagraphPropertiesIds.RightToLeftFlowDirection, false);

		// LineSpacing, SpaceAfter and SpaceBefore each receive a new object, so the two spacing
		// entries do not share one spr9164 instance.
		base.__n6b86b273ff34fce19d6b804e(DmlParagraphPropertiesIds.LineSpacing, new spr2644());

		base.__n6b86b273ff34fce19d6b804e(DmlParagraphPropertiesIds.SpaceAfter, new spr9164());

		base.__n6b86b273ff34fce19d6b804e(DmlParagraphPropertiesIds.SpaceBefore, new spr9164());
	}
	/// <summary>
	/// Returns the instance created by the static constructor.
	/// </summary>
	[SpecialName]
	public static DmlParagraphDefaults Instance()
	{
		return DmlParagraphDefaults.instance;
	}
	/// <summary>
	/// Runs before the first use of the type, so Instance has its value by the time any caller
	/// reads it.
	/// </summary>
	static DmlParagraphDefaults()
	{
		DmlParagraphDefaults.instance = new DmlParagraphDefaults();
	}
}
