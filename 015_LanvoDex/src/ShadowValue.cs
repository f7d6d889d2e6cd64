/*
 * Parses a shadow value from one to four terms. A single term must be the keyword none. Otherwise
 * the first two terms are the x and y offsets, and an optional third and fourth term give a blur
 * length and a color. Any part that is not given stays null, and the getters return it as it is.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Css.Parser;

internal class ShadowValue : CssValue2
{
    private readonly CssLength _xOffset;
    private readonly CssLength _yOffset;
    private readonly CssLength _blur;
    private readonly ColorValue _color;
    private readonly bool _none;

    /// <summary>
    /// The number of terms decides the form. One term means none. Two terms are the offsets only.
    /// With three terms the third is a blur if its token is a length unit, and a color otherwise.
    /// With four terms the third is the blur and the fourth the color. Five or more fail at the
    /// fifth term. For example, "2px 3px red" gives x=2px, y=3px, a null blur and the color red.
    /// </summary>
    internal ShadowValue(IList<TokenReader> termList)
        : base(termList[0])
    {
        if (termList.Count == 1)
        {
            if (termList[0].TokenType == TokenType.KeywordNone)
            {
                _none = true;
                return;
            }
            throw new CssParseException(termList[0]);
        }

        _none = false;
        if (!new LengthParser(false).Parse(termList[0], out _xOffset))
            throw new CssParseException(termList[0]);
        if (!new LengthParser(false).Parse(termList[1], out _yOffset))
            throw new CssParseException(termList[1]);

        // The unit check picks between blur and color, so a third term with no unit, such as a
        // bare number, is sent to the color parser.
        if (termList.Count == 3)
        {
            switch (termList[2].TokenType)
            {
                case TokenType.ValueEms:
                case TokenType.ValueExs:
                case TokenType.ValuePx:
                case TokenType.ValueCm:
                case TokenType.ValueMm:
                case TokenType.ValueIn:
                case TokenType.ValuePt:
                case TokenType.ValuePc:
                    if (!new LengthParser(false).Parse(termList[2], out _blur))
                        throw new CssParseException(termList[2]);
                    break;
                default:
                    CssColor color;
                    if (!new ColorParser().Parse(termList[2], out color))
                        throw new CssParseException(termList[2]);
                    _color = new ColorValue(termList[2], color);
                    break;
            }
        }
        else if (termList.Count == 4)
        {
            if (!new LengthParser(false).Parse(termList[2], out _blur))
                throw new CssParseException(termList[2]);
            CssColor color;
            if (!new ColorParser().Parse(termList[3], out color))
                throw new CssParseException(termList[3]);
            _color = new ColorValue(termList[3], color);
        }
        else if (termList.Count > 4)
        {
            throw new CssParseException(termList[4]);
        }
    }

    /// <summary>
    /// Builds the none shadow with no source token. The offsets, blur and color stay null.
    /// </summary>
    internal ShadowValue()
        : base(TokenReader.Empty())
    {
        _none = true;
    }

    public bool IsNone
    {
        get { return this._none; }
    }

    /// <summary>
    /// Unwraps the parsed color, and gives null when no color term was given.
    /// </summary>
    public Color? Color
    {
        get
        {
            if (_color != null)
                return _color.Color;
            return null;
        }
    }

    public CssLength Blur
    {
        get { return this._blur; }
    }

    public CssLength YOffset
    {
        get { return this._yOffset; }
    }

    public CssLength XOffset
    {
        get { return this._xOffset; }
    }

    override protected string BuildCss
    {
        get
        {
            StringBuilder sb = new StringBuilder();
            if (IsNone)
            {
                sb.Append("");
            }
            else
            {
                sb.AppendFormat("", _xOffset, _yOffset);
                if (_blur != null)
                    sb.AppendFormat("", _blur);
                if (_color != null)
                    sb.AppendFormat("", _color);
            }

            return sb.ToString();
        }
    }

    /// <summary>
    /// Returns a new none shadow on every call, so callers never share one instance.
    /// </summary>
    public static ShadowValue Default
    {
        get { return new ShadowValue(); }
    }
}
