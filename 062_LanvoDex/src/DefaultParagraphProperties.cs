/// <summary>
/// Holds the paragraph property defaults, keyed by DmlParagraphPropertiesIds: centered text,
/// baseline font alignment, zero margins and indent, left-to-right flow, East Asian line breaks
/// allowed and hanging punctuation disallowed.
/// </summary>
internal class DefaultParagraphProperties : OwnerMap
{
    /// <summary>
    /// One shared copy, built by the static initializer before Instance() first returns it.
    /// </summary>
    private static readonly DefaultParagraphProperties instance = new DefaultParagraphProperties();

    [System.Runtime.CompilerServices.SpecialName]
    public static DefaultParagraphProperties Instance()
    {
        return instance;
    }

    /// <summary>
    /// The constructor is public, so other code can also create separate instances, and each one is
    /// filled with the same defaults.
    /// </summary>
    public DefaultParagraphProperties()
    {
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlParagraphPropertiesIds.Alignment, LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.Center);
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlParagraphPropertiesIds.DefaultTabSize, 914400);
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlParagraphPropertiesIds.IsEastAsianLineBreakAllowed, true);
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlParagraphPropertiesIds.FontAlignment, LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlFontAlignment.Baseline);
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlParagraphPropertiesIds.IsHangingPunctuationAllowed, false);
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlParagraphPropertiesIds.TextIdentation, 0);
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlParagraphPropertiesIds.IsLatinLineBreakAllowed, 0);
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlParagraphPropertiesIds.LeftMargin, 0);
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlParagraphPropertiesIds.RightMargin, 0);
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlParagraphPropertiesIds.RightToLeftFlowDirection, false);
        // Each constructor call makes new holder objects for line spacing and paragraph spacing,
        // so separate instances never share these values.
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlParagraphPropertiesIds.LineSpacing, new DimensionHolder());
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlParagraphPropertiesIds.SpaceAfter, new VectorPropertyValue());
        SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlParagraphPropertiesIds.SpaceBefore, new VectorPropertyValue());
    }
}
