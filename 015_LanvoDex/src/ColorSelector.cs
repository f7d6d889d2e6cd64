using System.Drawing;

/// <summary>
/// Represents a CSS color value which is either an explicit color or the current color.
/// </summary>
internal class ColorSelector : CssValue2
{
    private readonly ColorReference _colorSource;
    private readonly bool _isCurrentColor;

    internal ColorSelector(TokenReader node, ColorReference colorSource)
        : base(node)
    {
        _isCurrentColor = false;
        _colorSource = colorSource;
    }
    internal ColorSelector(TokenReader node)
        : base(node)
    {
        _isCurrentColor = true;
    }

    /// <summary>
    /// Gets a value indicating whether this instance is the current color.
    /// </summary>
    public bool IsCurrentColor
    {
        get { return _isCurrentColor; }
    }

    /// <summary>
    /// Gets the resolved color of the value.
    /// </summary>
    public Color Color
    {
        get { return _colorSource.ResolveColor(); }
    }

    /// <summary>
    /// Gets the source of the color.
    /// </summary>
    internal ColorReference ColorSource
    {
        get { return _colorSource; }
    }

    /// <summary>
    /// Gets the text of the value
    /// </summary>
    protected override string Name
    {
        get { return IsCurrentColor ? LanvoDex.Actions.PdfNamedAction.b("", 10) : GetNode().GetValue(); }
    }
}
