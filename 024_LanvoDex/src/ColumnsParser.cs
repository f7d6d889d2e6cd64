using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

/// <summary>
/// This class represents the <code>columns</code> resolver.
/// </summary>
internal class ColumnsParser : RuleBlock
{
    /// <summary>
    /// Initialization a new instance of the columns property resolver. 
    /// </summary> 
    /// <param name="term">The value of the term shorthand represents.</param>
    /// <param name="termList">List of terms shorthand represents.</param>
    internal ColumnsParser(CssToken term, IList<CssToken> termList) : base(PropertyType.Columns, term, termList) { }

    private ColumnsParser() { }

    protected override ValueList ParseValues(IList<CssToken> terms,ValueList result)
    {
        if (terms.Count == 0)
        {
            throw new ParseException2(jrx());
        }
        CssToken first = terms[0];
        if (first.zcw() == TokenType.KeywordAll)
        {
            result.Add(new spr3378(jrx(), new CssToken[] { first }));
            return result;
        }
        result.Add(new spr6522(jrx(), new CssToken[] { first }));
        if (terms.Count > 1)
        {
            result.Add(new spr3378(jrx(), new CssToken[] { terms[1] }));
        }
        return result;
    }

    protected override ValueList CreateDefaultValues()
    {
        ValueList list = new ValueList();
        list.Add(spr3378.ajnv());
        list.Add(spr6522.ablc());
        return list;
    }

    protected override PropertyBase<CssValue> CreateInstance()
    {
        return new ColumnsParser();
    }
}
