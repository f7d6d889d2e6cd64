using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects;

/// <summary>
/// The writer that applies the color change effect.
/// </summary>
internal class ColorChangeEffectWriter : ChartSourceBase, ColorChoice
{
    private const int TOLERANCE_COLOR = 10;

    #region Fields
    private CssValue _primaryFill;
    private CssValue _secondaryFill;
    private bool _isEnabled;
    #endregion

    #region Constructors
    /// <summary>
    /// Constructor.
    /// </summary>
    public ColorChangeEffectWriter(ChartSourceSettings renderer)
        :
        base(renderer)
    {
    }

    #endregion

    #region Properties
    /// <summary>
    /// Gets or sets the fill of the color that is replaced.
    /// </summary>
    public CssValue PrimaryFill
    {
        get
        {
            return _primaryFill;
        }
        set
        {
            _primaryFill = value;
        }
    }

    /// <summary>
    /// Gets or sets the fill of the replacement color.
    /// </summary>
    public CssValue SecondaryFill
    {
        get
        {
            return _secondaryFill;
        }
        set
        {
            _secondaryFill = value;
        }
    }

    /// <summary>
    /// Gets or sets whether the alpha of the replaced color is kept.
    /// </summary>
    public bool IsEnabled
    {
        get
        {
            return _isEnabled;
        }
        set
        {
            _isEnabled = value;
        }
    }
    #endregion

    #region IEffectRenderer Members

    /// <summary>
    /// Applies the color change to an image.
    /// </summary>
    /// <param name="image">Image to apply the color change to.</param>
    /// <param name="saveFileFormat">The format of the output file.</param>
    /// <param name="context">Context that the colors are resolved in.</param>
    public override void WriteImage(ImageRenderingContext image, FileFormat saveFileFormat, ColorItem context)
    {
        Color2 imageColor = CalculateImageColor(context);
        Color2 fillOverlayColor = CalculateFillOverlayColor(context);
        if (saveFileFormat == FileFormat.Jpeg)
        {
            FillOverColorFunction(image, imageColor, fillOverlayColor);
            return;
        }
        NodePair[] lineList = new NodePair[] { new NodePair(imageColor, fillOverlayColor) };
        image.Effects.AddLineArcs(lineList);
    }

    #endregion

    #region IEffectRendererWithOrder Members

    /// <summary>
    /// Gets the order of this effect.
    /// </summary>
    DmlEffectOrder ColorChoice.EffectOrder
    {
        get 
        {
            return DmlEffectOrder.ColorChangeEffect;
        }
    }
    #endregion

    private void FillOverColorFunction(ImageRenderingContext image, Color2 imageColor, Color2 fillOverlayColor)
    {
        image.Effects.AddColorKey(new ColorKeyRange(imageColor, TOLERANCE_COLOR));
        image.Fill(fillOverlayColor);
    }

    #region MyRegion
    protected override BorderSegment ApplyEffects(BorderSegment segment, ColorItem context)
    {
        Color2 segmentColor = segment.Color;
        Color2 resultColor = segmentColor;
        if (Color2.AreEqual(segmentColor, CalculateImageColor(context)))
        {
            resultColor = CalculateFillOverlayColor(context);
        }
        return new BorderSegment(resultColor);
    }

    #endregion

    #region Private Methods

    private Color2 CalculateImageColor(ColorItem context)
    {
        Color2 imageColor = PrimaryFill.ToColor(Renderer, context);
        if (!IsEnabled)
        {
            imageColor = new Color2(255, imageColor);
        }
        return imageColor;
    }

    private Color2 CalculateFillOverlayColor(ColorItem context)
    {
        return SecondaryFill.ToColor(Renderer, context);
    }

    #endregion
}
