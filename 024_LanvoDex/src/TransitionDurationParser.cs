/*
 * Handles the transition-duration property by storing its value as an AnimationDelayValue built
 * from a single token, with AnimationDelayValue.Initial() as the initial value.
 */
#region NameSpaces

using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

#endregion

internal class TransitionDurationParser : TypedProperty<AnimationDelayValue>
{

    #region Constructors (3)

    internal TransitionDurationParser(TokenReader token, IList<TokenReader> followingTokens)
        : base(PropertyType.TransitionDuration, token, followingTokens)
    { }

    private TransitionDurationParser()
    { }

    internal TransitionDurationParser(AnimationDelayValue value)
        : base(PropertyType.TransitionDuration, value)
    { }

    #endregion Constructors

    #region Methods (3)

    // Public Methods (1) 

    public static TransitionDurationParser CreateInitial()
    {
        return new TransitionDurationParser(AnimationDelayValue.Initial());
    }

    // Internal Methods (1) 

    internal override AnimationDelayValue Header(IList<TokenReader> followingTokens)
    {
        // Only the first token is read, so the list must hold at least one token. Any later tokens
        // are not examined here, and checking the token is left to AnimationDelayValue.
        return new AnimationDelayValue(followingTokens[0]);
    }

    // Protected Methods (1) 

    protected override TypedProperty<AnimationDelayValue> CreateEmpty()
    {
        return new TransitionDurationParser();
    }

    #endregion Methods
}
