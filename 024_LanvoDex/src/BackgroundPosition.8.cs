/*
 * Turns one or two CSS terms into a horizontal and a vertical CssLength2. The token constructor
 * passes the first term, and the second if there is one, to Parse, which shares a State value by
 * ref: each keyword fixes one axis ("center" fixes both), and a plain length goes to X while the
 * state is Undefined and to Y otherwise. If only one term is given, the axis it left open is set
 * to 50 percent. The parameterless constructor and CreateDefault give 0% for both axes, and
 * GetHorizontal, GetVertical and ToString read the pair back.
 */
using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Parses the background-position value.
/// </summary>
internal partial class BackgroundPosition : CssPropertyBase2
{
    /// <summary>
    /// Creates a new BackgroundPosition object.
    /// </summary>
    /// <param name="tokens">Tokens to parse.</param>
    internal BackgroundPosition(IList<CssTerm> tokens) : base(CssTerm.whc())
    {
        var enumerator = tokens.GetEnumerator();
        // Starting as Undefined makes a leading plain length count as horizontal.
        State state = State.Undefined;

        enumerator.MoveNext();

        Parse(enumerator.Current, ref state);

        if (enumerator.MoveNext())
        {
            Parse(enumerator.Current, ref state);
        }
        else if (state == State.Horizontal)
        {
            _stateY = new CssLength2(50, CssUnitType.Percent);
        }
        else
        {
            _stateX = new CssLength2(50, CssUnitType.Percent);
        }
    }

    /// <summary>
    /// Creates a new BackgroundPosition object.
    /// </summary>
    internal BackgroundPosition() : base(CssTerm.whc())
    {
        _stateY = _stateX = new CssLength2(0, CssUnitType.Percent);
    }

    /// <summary>
    /// Each keyword writes fixed percentages and records which axis it set. Any other token is run
    /// through a LengthMatcher and converted to a CssLength2.
    /// </summary>
    private void Parse(CssTerm token, ref State state)
    {
        switch (token.wha())
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLeft:
                _stateX = new CssLength2(0, CssUnitType.Percent);
                state = State.Horizontal;
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCenter:
                _stateX = _stateY = new CssLength2(50, CssUnitType.Percent);
                // Undefined is set again here, so a length after "center" replaces X, not Y.
                state = State.Undefined;
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRight:
                _stateX = new CssLength2(100, CssUnitType.Percent);
                state = State.Horizontal;
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTop:
                _stateY = new CssLength2(0, CssUnitType.Percent);
                state = State.Vertical;
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBottom:
                _stateY = new CssLength2(100, CssUnitType.Percent);
                state = State.Vertical;
                break;
            default:
                // For "10px 20px", the first length takes X and sets Horizontal, so the second
                // takes Y.
                if (state == State.Undefined)
                {
                    _stateX = CssLength2.__n4b227777d4dd1fc61c6f884f(new LengthMatcher(true).__n5feceb66ffc86f38d952786c(token));
                    state = State.Horizontal;
                }
                else
                {
                    _stateY = CssLength2.__n4b227777d4dd1fc61c6f884f(new LengthMatcher(true).__n5feceb66ffc86f38d952786c(token));
                    state = State.Vertical;
                }
                break;
        }
    }

    protected override string ToString()
    {
        const int formatKey = 15;
        StringBuilder builder = new StringBuilder();

        // The format string comes from PdfNamedAction.b with formatKey. X and Y are its first and
        // second arguments.
        builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", formatKey), _stateX, _stateY);

        return builder.ToString();
    }

    public static BackgroundPosition CreateDefault()
    {
        return new BackgroundPosition();
    }

    public CssLength2 GetHorizontal()
    {
        return _stateX;
    }

    public CssLength2 GetVertical()
    {
        return _stateY;
    }
}
