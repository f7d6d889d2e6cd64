using LanvoDex.General.Paper.Css.Parser;


/// <summary>
/// Class describes aspect ratio
/// </summary>
internal class AspectRatioCondition : CssPropertyParser, IAspectMatcher
{
	#region Fields

	#endregion Fields

	#region Constructors

	/// <summary>
	/// 初始化 <see cref="AspectRatioCondition"/> 类的新实例。
	/// </summary>
	/// <param name="args">CSS token</param>
	public AspectRatioCondition(TokenReader args, TokenReader token)
		: base(args, token)
	{
		if (token.ᜅ() == TokenType.AspectRatio)
		{
			using (var tuple = NumericHelper.ᜀ(token.ᜄ(), NumericHelper.NumberType.Number))
			{
				tuple.MoveNext();
				rly = new CssLengthParser(true).ᜀ(tuple.ᜂ()).ᜇ();
				tuple.MoveNext();
				ᜁ = new CssLengthParser(true).ᜀ(tuple.ᜂ()).ᜇ();
			}
		}
		else
		{
			throw new ParseException(token);
		}
	}

	#endregion Constructors

	#region Methods

	/// <summary>
	/// Determines whether [is satisfied by] [the specified layout state].
	/// </summary>
	/// <param name="layoutState">State of the layout.</param>
	/// <returns>
	///   <c>true</c> if [is satisfied by] [the specified layout state]; otherwise, <c>false</c>.
	/// </returns>
	public override bool MatchesAspectRatio(CssValue layoutState)
	{
		return rly / ᜁ == (float)layoutState.ᜁ().Width / (float)layoutState.ᜁ().Height;
	}

	#endregion Methods
}
