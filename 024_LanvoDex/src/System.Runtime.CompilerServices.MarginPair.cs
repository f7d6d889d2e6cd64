/*
 * Parses a one- or two-token CSS value into a first and a second MarginValue. The constructor
 * routes each token through SetSide, rejects a third token, and fills any side still unset with
 * MarginValue.zdy(), so both properties are non-null after construction. CreateDefault builds the
 * same all-default pair without parsing tokens.
 */
using System.Collections.Generic;

/// <summary>
/// Represents the one or two-valued CSS property.
/// </summary>
internal class MarginPair : DeclarationBase
{
	private MarginValue firstSide;

	private MarginValue secondSide;

	internal MarginPair(System.Collections.Generic.IList<CssTokenReader> tokens)
		: base(tokens[0])
	{
        // Lists of three or more tokens are rejected by throwing on the third token.
        if (tokens.Count == 1)
        {
            SetSide(tokens[0]);
        }
		else if (tokens.Count == 2)
		{
			SetSide(tokens[0]);
			SetSide(tokens[1]);
		}
		else
			throw new UrlParseException(tokens[2]);

        if (firstSide == null)
            firstSide = MarginValue.zdy();

        if (secondSide == null)
            secondSide = MarginValue.zdy();
	}

	/// <summary>
	/// Used by CreateDefault; the base gets the token from CssTokenReader.zcy() because no parsed
	/// token exists.
	/// </summary>
	private MarginPair(MarginValue first, MarginValue second)
		: base(CssTokenReader.zcy())
	{
		firstSide = first;
		secondSide = second;
	}

	#region Helpers
	
	private static bool IsHorizontal(CssTokenReader token)
	{
		return token.zcw() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLeft || token.zcw() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRight;
	}

	private static bool IsVertical(CssTokenReader token)
	{
		return token.zcw() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTop || token.zcw() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBottom;
	}
	

	private void SetSide(CssTokenReader token)
	{
		// Left and right always fill the first side and top and bottom the second, whatever their
		// position; any other token fills the first side if it is empty, else the second. For "top
		// 10px", top sets the second side and 10px then lands in the first.
		if (IsHorizontal(token))
            firstSide = new MarginValue(token);
		else if (IsVertical(token))
            secondSide = new MarginValue(token);
		else if (firstSide == null)
            firstSide = new MarginValue(token);
		else
            secondSide = new MarginValue(token);
	}
	
	#endregion

	#region Overrides

	/// <summary>
	/// Returns a string representation of the MarginPair.
	/// </summary>
	/// <returns>A string representation of the current MarginPair instance.</returns>
	protected override string ToCssString()
	{
        System.Text.StringBuilder sb = new System.Text.StringBuilder();

        sb.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 3), this.FirstSide, this.SecondSide);
        
		return sb.ToString();
	}

    #endregion

    #region Properties
    
    /// <summary>
    /// Gets the first value of the pair.
    /// </summary>
    public MarginValue FirstSide 
    {
        get { return firstSide; }
    }

    /// <summary>
    /// Gets the second value of the pair.
    /// </summary>
    public MarginValue SecondSide
    {
        get { return secondSide; }
    }

	#endregion

	#region Statics

	public static MarginPair CreateDefault()
	{
		return new MarginPair(MarginValue.zdy(), MarginValue.zdy());
	}

	#endregion
}
