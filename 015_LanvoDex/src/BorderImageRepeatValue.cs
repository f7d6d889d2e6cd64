/*
 * CSS expression for border image repetition that keeps separate horizontal and vertical values,
 * parses them from one or two tokens through the registered BorderImageRepeat converter, and
 * writes them back as a pair.
 */
using System.Collections.Generic;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents the repetition of the image border.
/// </summary>
internal class BorderImageRepeatValue : CssExpression
{
    private readonly BorderImageRepeat _horizon;
    private readonly BorderImageRepeat _vertical;

    internal BorderImageRepeatValue(IList<Token> tokens) : base(tokens[0])
    {
        IEnumConverter<BorderImageRepeat> converter = CssConverterRegistry.GetConverter<BorderImageRepeat>();
        // A single token's parsed value is used for both axes.
        if (tokens.Count == 1)
        {
            _horizon = _vertical = converter.Parse(tokens[0]);
            return;
        }
        // With two tokens, the first is horizontal and the second is vertical.
        if (tokens.Count == 2)
        {
            _horizon = converter.Parse(tokens[0]);
            _vertical = converter.Parse(tokens[1]);
            return;
        }
        // A longer list is rejected, and the exception reports the first surplus token at index 2.
        throw new UnexpectedTokenException(tokens[2]);
    }

    /// <summary>
    /// The default that CreateDefault returns, with an empty token and Stretch on both axes.
    /// </summary>
    internal BorderImageRepeatValue() : base(Token.CreateEmpty())
    {
        _vertical = BorderImageRepeat.Stretch;
        _horizon = BorderImageRepeat.Stretch;
    }

    protected override string BuildText()
    {
        StringBuilder sb = new StringBuilder();
        IEnumConverter<BorderImageRepeat> converter = CssConverterRegistry.GetConverter<BorderImageRepeat>();
        // Both axes are always written, even when they are equal, and each is converted with
        // ToText.
        sb.AppendFormat(PdfNamedAction.b("", 8), converter.ToText(GetHorizontalRepeat()), converter.ToText(GetVerticalRepeat()));
        return sb.ToString();
    }

    /// <summary>
    /// Creates the default value.
    /// </summary>
    public static BorderImageRepeatValue CreateDefault()
    {
        return new BorderImageRepeatValue();
    }

    /// <summary>
    /// Gets the horizontal repetition.
    /// </summary>
    public BorderImageRepeat GetHorizontalRepeat()
    {
        return _horizon;
    }

    /// <summary>
    /// Gets the vertical repetition.
    /// </summary>
    public BorderImageRepeat GetVerticalRepeat()
    {
        return _vertical;
    }
}
