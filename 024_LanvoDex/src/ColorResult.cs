/*
 * Holds either a parsed color, optionally with the token it came from, or a default marker whose
 * color comes from SetAltColor. GetColor and ToString choose their output by that marker.
 */
using System.Drawing;
using LanvoDex.Actions;

/// <summary>
///     Result of parsing a color, either a given color or the default one.
/// </summary>
internal class ColorResult
{
    private Color color;
    private Color altColor;
    private CssTokenReader token;
    /// <summary>
    /// Set only by the parameterless constructor; the other two constructors leave it false.
    /// </summary>
    private bool isDefault;

    public ColorResult()
    {
        isDefault = true;
    }

    public ColorResult(Color color)
    {
        this.color = color;
    }

    public ColorResult(Color color, CssTokenReader token)
    {
        this.color = color;
        this.token = token;
    }

    public bool IsDefault()
    {
        return isDefault;
    }

    internal void SetAltColor(Color value)
    {
        altColor = value;
    }

    /// <summary>
    /// For a default result, returns altColor, which is the zero Color unless SetAltColor ran
    /// first.
    /// </summary>
    public Color GetColor()
    {
        if (IsDefault())
        {
            return altColor;
        }

        return color;
    }

    public override string ToString()
    {
        if (IsDefault())
        {
            return PdfNamedAction.b("", 19);
        }

        if (token != null)
        {
            return token.GetText();
        }

        return color.ToString();
    }
}
