/*
 * Parses the cue-before value from its first term: the none keyword gives the empty cue, and a url
 * gives a cue holding the string StringReader reads from it. Its initial value is that same empty
 * cue.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class CueBeforeProperty:PropertyBase<CueValue>
{
    internal CueBeforeProperty(CssValue3 value,IList<CssValue3> terms):base(LanvoDex.General.Paper.Css.Model.PropertyType.CueBefore,value,terms){}
    private CueBeforeProperty(){}
    internal CueBeforeProperty(CueValue value):base(LanvoDex.General.Paper.Css.Model.PropertyType.CueBefore,value){}
    internal override CueValue ParseValue(IList<CssValue3> terms)
    {
        ValueReader termParser=new ValueReader(ValueToken,terms);
        // Only the first term's type decides the result; later terms are not examined here.
        CssValue3 value=termParser.peek();
        switch(value.Type)
        {
            case TokenType.KeywordNone:
            {
                return CueValue.Empty;
            }
            case TokenType.Url:
            {
                string url;
                // The url token must still yield a string through StringReader; if it does not,
                // the error names this term rather than the whole declaration.
                if(new StringReader().TryParse(value,out url))
                {
                    return new CueValue(value,url);
                }
                throw new CssParseException(value);
            }
            default :
            {
                // Any other leading token type is reported against the whole value token.
                throw new CssParseException(ValueToken);
            }
        }
    }
    protected override PropertyBase<CueValue> CreateDefault()
    {
        return new CueBeforeProperty();
    }
    
    public static CueBeforeProperty InitialValue
    {
        get
        {
            return new CueBeforeProperty(CueValue.Empty);
        }
    }
}
