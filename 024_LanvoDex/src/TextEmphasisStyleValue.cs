/*
 * Holds the text emphasis style CSS property, turning its tokens into a ComputedValue through
 * CssValueParser, with inherit as the default value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/**
 * Converter Class for css.
 * */
internal class TextEmphasisStyleValue : CssPropertyBase<ComputedValue>
{
    internal TextEmphasisStyleValue(CssToken2 cssParser, IList<CssToken2> arrayList)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextEmphasisStyle, cssParser, arrayList)
    {
    }

    private TextEmphasisStyleValue(ComputedValue styleType)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextEmphasisStyle, styleType)
    {
    }
    private TextEmphasisStyleValue() : base()
    {
    }
    /// <summary>
    /// Builds a parser for this property's type over the given tokens and wraps the next style type
    /// it reads in a ComputedValue.
    /// </summary>
    internal override ComputedValue ResolveValue(IList<CssToken2> arrayList)
    {
        CssValueParser cssParser = new CssValueParser(GetPropertyType(), arrayList);
        return new ComputedValue(cssParser.GetNextStyleType());
    }

    protected override CssPropertyBase<ComputedValue> Clone()
    {
        // Uses the parameterless constructor, which passes no property type or value to the base.
        return new TextEmphasisStyleValue();
    }

    internal static TextEmphasisStyleValue CreateDefault()
    {
        // The default is the shared inherit value instance.
        return new TextEmphasisStyleValue(ComputedValue.GetInheritValueInstance());
    }
}
