/*
 * Parses volume into a NumberValue. A number or percentage is accepted only inside 0 to 100. Any
 * other term must resolve to a Volume enum keyword. Default is the NumberValue auto constant.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class VolumeSingleProperty : CssPropertyGeneric<NumberValue>
{
    #region Overrides of CssPropertyGeneric<NumberValue>
    internal VolumeSingleProperty(CssTerm term, IList<CssTerm> listTerms)
        : base(PropertyType.Volume, term, listTerms)
    {

    }

    private VolumeSingleProperty()
    {
    }

    internal VolumeSingleProperty(NumberValue value)
        : base(PropertyType.Volume, value)
    {

    }
    /// <summary>
    /// The branch is chosen by the token type of the resolver's current term. Numeric terms go
    /// through NumberValueResolver, and all other terms go through
    /// SystemFontResolver&lt;Volume&gt;.
    /// </summary>
    internal override NumberValue Parse(IList<CssTerm> listTerms)
    {
        GeneralResolver generalResolver = new GeneralResolver(Term, listTerms);
        TokenType tokenType = generalResolver.CurrentTerm.GetTermType();
        if (tokenType == TokenType.Number || tokenType == TokenType.ValuePercent)
        {
            CssLength length;
            // A numeric term that NumberValueResolver cannot resolve fails on that term.
            if (!new NumberValueResolver(true).Resolve(generalResolver.CurrentTerm, out length))
                throw new CssParseException(generalResolver.CurrentTerm);
            // Both ends are allowed. For example, 0 and 100 pass, while 120 or -5 throws. The same
            // bounds apply to percentages, since both take this branch.
            if (length.GetValue() < 0.0f || length.GetValue() > 100.0f)
                throw new CssParseException(generalResolver.CurrentTerm);
            return new NumberValue(generalResolver.CurrentTerm, length);
        }
        else
        {
            Volume enumValue;
            // A keyword that matches the Volume enum is stored together with its source term. Any
            // other term throws.
            if (new SystemFontResolver<Volume>().Resolve(generalResolver.CurrentTerm, out enumValue))
            {
                return new NumberValue(generalResolver.CurrentTerm, enumValue);
            }
            throw new CssParseException(generalResolver.CurrentTerm);
        }
    }

    /// <summary>
    /// Returns a blank instance of this type through the private constructor.
    /// </summary>
    protected override CssPropertyGeneric<NumberValue> CreateInstance()
    {
        return new VolumeSingleProperty();
    }

    public static VolumeSingleProperty Default
    {
        // A fresh object is returned on each read.
        get { return new VolumeSingleProperty(NumberValue.AutoConstant); }
    }

    #endregion
}
