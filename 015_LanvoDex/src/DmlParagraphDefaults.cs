/*
 * Builds a set of fallback paragraph property values, storing each one by id into the inherited
 * resolver when an instance is constructed.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;

class DmlParagraphDefaults : ObjectResolver
{
    /// <summary>
    /// A single shared instance is built at type initialization and returned by Instance.
    /// </summary>
    private static readonly DmlParagraphDefaults instance = new DmlParagraphDefaults();

    public static DmlParagraphDefaults Instance
    {
        get
        {
            return DmlParagraphDefaults.instance;
        }
    }

    /// <summary>
    /// The constructor is public, so further instances can be created, and each one stores its own
    /// values.
    /// </summary>
    public DmlParagraphDefaults()
    {
        base.Store(DmlParagraphPropertiesIds.Alignment, DmlTextAlignment.Center);
        base.Store(DmlParagraphPropertiesIds.DefaultTabSize, 914400);
        base.Store(DmlParagraphPropertiesIds.IsEastAsianLineBreakAllowed, true);
        base.Store(DmlParagraphPropertiesIds.FontAlignment, DmlFontAlignment.Baseline);
        base.Store(DmlParagraphPropertiesIds.IsHangingPunctuationAllowed, false);
        base.Store(DmlParagraphPropertiesIds.TextIdentation, 0);
        base.Store(DmlParagraphPropertiesIds.IsLatinLineBreakAllowed, 0);
        base.Store(DmlParagraphPropertiesIds.LeftMargin, 0);
        base.Store(DmlParagraphPropertiesIds.RightMargin, 0);
        base.Store(DmlParagraphPropertiesIds.RightToLeftFlowDirection, false);
        // Line spacing and both paragraph spacing entries receive new objects, so they are not
        // shared between instances.
        base.Store(DmlParagraphPropertiesIds.LineSpacing, new ScaleOperation2());
        base.Store(DmlParagraphPropertiesIds.SpaceAfter, new ValueSourceProvider());
        base.Store(DmlParagraphPropertiesIds.SpaceBefore, new ValueSourceProvider());
    }
}
