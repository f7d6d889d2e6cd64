/*
 * Holds the voice-duration CSS property as a DurationValue. Parsing takes the reader's current
 * token from the list and passes it to the DurationValue constructor, and InitialVoiceDuration
 * supplies DurationValue.Zero.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class VoiceDurationProperty : CssProperty<DurationValue>
{
    #region · Constructor ·

    internal VoiceDurationProperty(ComponentValue2 token, IList<ComponentValue2> tokenList)
        : base(PropertyType.VoiceDuration, token, tokenList)
    {
    }

    internal VoiceDurationProperty(DurationValue cssTime)
        : base(PropertyType.VoiceDuration, cssTime)
    {
    }

    private VoiceDurationProperty()
    {
    }

    #endregion

    #region · Override Parser Rule ·

    internal override DurationValue CreateSpecifiedValue(IList<ComponentValue2> tokenList)
    {
        // This method does no check of its own on the token's type or on any further tokens in the
        // list.
        var tokenParser = new CssTokenReader(Token, tokenList);
        return new DurationValue(tokenParser.Current);
    }

    protected override CssProperty<DurationValue> CreateEmptyInstance()
    {
        return new VoiceDurationProperty();
    }

    #endregion

    #region · Static ·

    public static VoiceDurationProperty InitialVoiceDuration
    {
        get { return new VoiceDurationProperty(DurationValue.Zero); }
    }

    #endregion
}
