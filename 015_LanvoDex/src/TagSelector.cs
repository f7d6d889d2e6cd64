/// <summary>
/// Matches a value whose length kind equals the one given in the selector.
/// </summary>
internal class TagSelector : CssPropertyParser, IAspectMatcher
{
    #region Fields

    CssLength _length;

    #endregion

    #region ctor

    public TagSelector(TokenReader name, TokenReader value)
        : base(name, value)
    {
        _length = new CssLengthParser().Parse(value);
    }

    #endregion

    #region Methods

    public override bool Matches(CssValue value)
    {
        return value.ToLength().Unit == _length.Unit;
    }

    #endregion
}
