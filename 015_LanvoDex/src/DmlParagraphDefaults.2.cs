/*
 * Provides one shared map of default paragraph properties. The static constructor builds a single
 * instance, whose constructor stores each default through the inherited setter, and Instance()
 * returns that same object.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;

internal class DmlParagraphDefaults : AttributeMap
{
	private static readonly DmlParagraphDefaults instance;

	public DmlParagraphDefaults()
	{
		__n6b86b273ff34fce19d6b804e(DmlParagraphPropertiesIds.Alignment, (object)DmlTextAlignment.Center);
		__n6b86b273ff34fce19d6b804e(DmlParagraphPropertiesIds.DefaultTabSize, (object)914400);
		__n6b86b273ff34fce19d6b804e(DmlParagraphPropertiesIds.IsEastAsianLineBreakAllowed, (object)true);
		__n6b86b273ff34fce19d6b804e(DmlParagraphPropertiesIds.FontAlignment, (object)DmlFontAlignment.Baseline);
		__n6b86b273ff34fce19d6b804e(DmlParagraphPropertiesIds.IsHangingPunctuationAllowed, (object)false);
		__n6b86b273ff34fce19d6b804e(DmlParagraphPropertiesIds.TextIdentation, (object)0);
		__n6b86b273ff34fce19d6b804e(DmlParagraphPropertiesIds.IsLatinLineBreakAllowed, (object)0);
		__n6b86b273ff34fce19d6b804e(DmlParagraphPropertiesIds.LeftMargin, (object)0);
		__n6b86b273ff34fce19d6b804e(DmlParagraphPropertiesIds.RightMargin, (object)0);
		__n6b86b273ff34fce19d6b804e(DmlParagraphPropertiesIds.RightToLeftFlowDirection, (object)false);
		// Line spacing and the two paragraph spacing entries hold objects instead of plain values,
		// and SpaceAfter and SpaceBefore each get their own new instance rather than sharing one.
		__n6b86b273ff34fce19d6b804e(DmlParagraphPropertiesIds.LineSpacing, (object)new ScaleFilter2());
		__n6b86b273ff34fce19d6b804e(DmlParagraphPropertiesIds.SpaceAfter, (object)new ShapeEncoder());
		__n6b86b273ff34fce19d6b804e(DmlParagraphPropertiesIds.SpaceBefore, (object)new ShapeEncoder());
	}

	public static DmlParagraphDefaults Instance()
	{
		return instance;
	}

	/// <summary>
	/// Runs before the type's first use, so Instance() returns the object created here and not
	/// null.
	/// </summary>
	static DmlParagraphDefaults()
	{
		instance = new DmlParagraphDefaults();
	}
}
