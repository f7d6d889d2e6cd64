/// <summary>
/// Parses the pitch property into a PitchResult from the first declaration of the given tokens. The
/// five named pitch keywords map to a Pitch enum value, and any other token must read as a length
/// in Hz or kHz. Failure on either path raises TokenException naming that token. CreateDefault
/// wraps PitchResult.omh().
/// </summary>
internal class PitchValue : PropertyBase<PitchResult>
{
    internal PitchValue(ComponentValue2 A_0, System.Collections.Generic.IList<ComponentValue2> A_1) : 
            base(LanvoDex.General.Paper.Css.Model.PropertyType.Pitch, A_0, A_1) {
    }

    private PitchValue() {
    }

    internal PitchValue(PitchResult A_0) : 
            base(LanvoDex.General.Paper.Css.Model.PropertyType.Pitch, A_0) {
    }

    /// <summary>
    /// Only FirstDeclaration() of the group is examined here.
    /// </summary>
    internal override PitchResult ParsePitch(System.Collections.Generic.IList<ComponentValue2> A_0) {
        DeclarationGroup group = new DeclarationGroup(jai(), A_0);
        LanvoDex.General.Paper.Css.Parser.TokenType type = group.FirstDeclaration().yla();
        switch (type) {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordXLow:
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLow:
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMedium:
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordHigh:
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordXHigh: {
                LanvoDex.General.Paper.Css.Model.Pitch pitch;
                // A keyword token type alone is not enough; the matcher must also map the token to
                // a Pitch value, or the token is rejected.
                if (new EnumMatcher<LanvoDex.General.Paper.Css.Model.Pitch>().
                        __n5feceb66ffc86f38d952786c(group.FirstDeclaration(), out pitch)) {
                    return new PitchResult(group.FirstDeclaration(), pitch);
                }
                throw new TokenException(group.FirstDeclaration());
            }
        }
        // Token types outside the switch fall through to this numeric path.
        CssLength frequency;
        if (!new ExpressionReader().__n5feceb66ffc86f38d952786c(group.FirstDeclaration(), out frequency)) {
            throw new TokenException(group.FirstDeclaration());
        }
        // A value that reads as a length but carries any unit other than Hz or kHz is still
        // rejected.
        if (frequency.jkp() == LanvoDex.General.Paper.Css.Model.CssUnitType.Hz ||
                frequency.jkp() == LanvoDex.General.Paper.Css.Model.CssUnitType.Khz) {
            return new PitchResult(group.FirstDeclaration(), frequency);
        }
        throw new TokenException(group.FirstDeclaration());
    }

    protected override PropertyBase<PitchResult> CreateParser() {
        return new PitchValue();
    }

    public static PitchValue CreateDefault() {
        return new PitchValue(PitchResult.omh());
    }
}
