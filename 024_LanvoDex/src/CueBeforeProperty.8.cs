/*
 * Parses cue-before from its first token. The keyword none yields the shared
 * CueValue.NoneInstance. A url token is passed to StringReader, and the extracted string becomes a
 * new CueValue. Any other first token, or a url the reader rejects, throws CssParseException.
 * CreateDefault builds the property with the none value.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
///http://www.w3.org/TR/2002/WD-css3-speech-20020802/#propdef-cue-before
/// cue-before
/// </summary>
internal class CueBeforeProperty : PropertyBase<CueValue>
{
    internal CueBeforeProperty(ComponentValue name, IList<ComponentValue> origiTokenValues)
        : base(PropertyType.CueBefore, name, origiTokenValues)
    {

    }

    private CueBeforeProperty()
    {

    }

    internal CueBeforeProperty(CueValue iniValue)
        : base(PropertyType.CueBefore, iniValue)
    {

    }

    /// <summary>
    /// Only the filter's current token is examined; later tokens are not read here.
    /// </summary>
    internal override CueValue Parse(IList<ComponentValue> originalValues)
    {
        FontSizeAdjustParser filter = new FontSizeAdjustParser(this.ExpressionToken, originalValues);
        ComponentValue firstTokenValue = filter.Current();
        if (firstTokenValue.Type == TokenType.KeywordNone)
        {
            // Returns a shared instance, not a new value.
            return CueValue.NoneInstance;
        }
        else if (firstTokenValue.Type == TokenType.Url)
        {
            string urlValue;
            StringReader handler = new StringReader();
            if (handler.EqualsTo(firstTokenValue, out urlValue))
            {
                //has include url(" ") express!eg:url('bell.au')
                return new CueValue(firstTokenValue, urlValue);
            }
            else
            {
                // The error points at the url token itself; other token types below report the
                // whole expression.
                throw new CssParseException(firstTokenValue);
            }
        }
        else
        {
            throw new CssParseException(this.ExpressionToken);
        }
    }

    protected override PropertyBase<CueValue> CreateEmpty()
    {
        return new CueBeforeProperty();
    }

    public static CueBeforeProperty CreateDefault()
    {
        return new CueBeforeProperty(CueValue.NoneInstance);
    }
}
