/*
 * Supplies fallback values for Dml paragraph properties through one shared instance built by the
 * static constructor. The constructor registers one default per property id. These defaults are
 * centered alignment, baseline font alignment, zero indent and margins, and left-to-right flow.
 * East Asian line breaking is allowed and hanging punctuation is off.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;

internal class DmlParagraphDefaults : PropertyDefaultsBase
{
    private static readonly DmlParagraphDefaults instance;

    /// <summary>
    /// Built once, when the type is first used; the public constructor still lets callers make
    /// separate instances with the same defaults.
    /// </summary>
    static DmlParagraphDefaults() => DmlParagraphDefaults.instance = new DmlParagraphDefaults();

    public DmlParagraphDefaults()
    {
      this.SetDefault(DmlParagraphPropertiesIds.Alignment, (object) DmlTextAlignment.Center);
      this.SetDefault(DmlParagraphPropertiesIds.DefaultTabSize, (object) 914400);
      this.SetDefault(DmlParagraphPropertiesIds.IsEastAsianLineBreakAllowed, (object) true);
      this.SetDefault(DmlParagraphPropertiesIds.FontAlignment, (object) DmlFontAlignment.Baseline);
      this.SetDefault(DmlParagraphPropertiesIds.IsHangingPunctuationAllowed, (object) false);
      this.SetDefault(DmlParagraphPropertiesIds.TextIdentation, (object) 0);
      this.SetDefault(DmlParagraphPropertiesIds.IsLatinLineBreakAllowed, (object) 0);
      this.SetDefault(DmlParagraphPropertiesIds.LeftMargin, (object) 0);
      this.SetDefault(DmlParagraphPropertiesIds.RightMargin, (object) 0);
      this.SetDefault(DmlParagraphPropertiesIds.RightToLeftFlowDirection, (object) false);
      // Line spacing and both paragraph spacings default to objects made by their parameterless
      // constructors.
      this.SetDefault(DmlParagraphPropertiesIds.LineSpacing, (object) new LineSpacingSetting());
      this.SetDefault(DmlParagraphPropertiesIds.SpaceAfter, (object) new PointSpacing());
      this.SetDefault(DmlParagraphPropertiesIds.SpaceBefore, (object) new PointSpacing());
    }

    public static DmlParagraphDefaults Instance
    {
      get { return DmlParagraphDefaults.instance; }
    }
}
