/*
 * Describes a hatch fill made of a hatch pattern and two color styles, and turns it into a brush
 * or a single color for a chart element. Compose resolves both colors against the element's layout
 * and builds a HatchBrush2, while Map returns only the secondary color. ApplyTo and Clone11 pass
 * each color style on. The color style getters create a HexColor on the first read if none is set,
 * so they never return null.
 */
using System.Drawing.Drawing2D;

/// <summary>
/// Hatch fill style built from a primary and a secondary color style
/// </summary>
internal partial class StyleSet : EffectBase, IStyleable
{
    #region Properties

    /// <summary>
    /// Gets or sets the hatch style
    /// </summary>
    public HatchStyle Hatching
    {
        get { return hatching; }
        set { hatching = value; }
    }

    /// <summary>
    /// Gets or sets the primary color style
    /// </summary>
    public IColorScheme PrimaryStyle
    {
        get
        {
            if (primaryStyle == null)
            {
                // The default HexColor is kept after it is created; setting the property to null
                // makes the next read create a new one.
                primaryStyle = new HexColor();
            }

            return primaryStyle;
        }

        set { primaryStyle = value; }
    }

    /// <summary>
    /// Gets or sets the secondary color style
    /// </summary>
    public IColorScheme SecondaryStyle
    {
        get
        {
            if (secondaryStyle == null)
            {
                secondaryStyle = new HexColor();
            }

            return secondaryStyle;
        }

        set { secondaryStyle = value; }
    }
    #endregion

    #region Methods

    public override PsBrush Compose(ChartElementLayout layout)
    {
        // Colors are resolved secondary first and passed to HatchBrush2 in the same order,
        // secondary then primary.
        ArgbColor secondaryColor = MapSecondary(layout);
        ArgbColor primaryColor = MapPrimary(layout);
        HatchBrush2 brush = new HatchBrush2(Hatching, secondaryColor, primaryColor);
        return brush;
    }

    private ArgbColor MapSecondary(ChartElementLayout layout)
    {
        // The color comes from the layout's LayoutInfo and Cache, so the same style can give
        // different colors for different elements.
        return SecondaryStyle.Accumulate(layout.LayoutInfo, layout.Cache);
    }

    private ArgbColor MapPrimary(ChartElementLayout layout)
    {
        return PrimaryStyle.Accumulate(layout.LayoutInfo, layout.Cache);
    }

    public override void ApplyTo(IColorScheme scheme)
    {
        // The scheme is applied to both styles, secondary first.
        SecondaryStyle.Apply(scheme);
        PrimaryStyle.Apply(scheme);
    }

    public override EffectBase Clone11()
    {
        // The copy gets clones of both color styles, so later changes to one StyleSet's colors do
        // not reach the other; reading them here creates default HexColors in the source if they
        // were unset.
        StyleSet result = new StyleSet();
        result.Hatching = Hatching;
        result.PrimaryStyle = PrimaryStyle.Clone();
        result.SecondaryStyle = SecondaryStyle.Clone();
        return result;
    }

    public override ArgbColor Map(ChartElementLayout layout)
    {
        // The single-color view uses only the secondary style, and the primary style is not used.
        ArgbColor color = MapSecondary(layout);
        return color;
    }
    #endregion
}
