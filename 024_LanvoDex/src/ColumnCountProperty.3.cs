/*
 * Column-count property holding a PropertyValue. Its ParseValue wraps a single component read from
 * the tokens, and its default wraps PropertyValue.jbt().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class ColumnCountProperty : PropertyBase<PropertyValue>
{
    internal ColumnCountProperty(CssTerm current, IList<CssTerm> tokens)
        : base(PropertyType.ColumnCount, current, tokens)
    {
    }
    internal ColumnCountProperty(PropertyValue cssValue)
        : base(PropertyType.ColumnCount, cssValue)
    {
    }
    private ColumnCountProperty()
    {
    }
    internal override PropertyValue ParseValue(IList<CssTerm> tokens)
    {
        // The reader takes its error source from izz() together with the token list. adeg() runs
        // before adee() supplies the term that becomes the value.
        var helper = new ComponentValueReader(izz(), tokens);
        helper.adeg();
        return new PropertyValue(helper.adee());
    }

    protected override PropertyBase<PropertyValue> CreateInstance()
    {
        return new ColumnCountProperty();
    }

    public static ColumnCountProperty CreateDefault()
    {
        return new ColumnCountProperty(PropertyValue.jbt());
    }

}
