/*
 * Models target-name as a TargetNameValue built from the declaration's first value alone.
 * DefaultTargetName returns a new property holding TargetNameValue.CreateCurrent().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

// http://www.w3.org/TR/css3-content/#target-name
internal class TargetNameProperty : CssPropertyValue<TargetNameValue>
{
    internal TargetNameProperty(Token reader, IList<Token> tokens)
        : base (PropertyType.TargetName, reader, tokens)
    {
    }

    internal TargetNameProperty(TargetNameValue multiterm)
        : base (PropertyType.TargetName, multiterm)
    {
    }

    TargetNameProperty()
    {
    }

    internal override TargetNameValue ParseValue(IList<Token> tokens)
    {
        // DeclarationValues is used here only to pick FirstValue, and no Validate call is made
        // before the value is wrapped.
        var parser = new DeclarationValues(Reader(), tokens);

        return new TargetNameValue(parser.FirstValue);
    }

    protected override CssPropertyValue<TargetNameValue> CreateInstance()
    {
        return new TargetNameProperty();
    }

    public static TargetNameProperty DefaultTargetName
    {
        get
        {
            return new TargetNameProperty(TargetNameValue.CreateCurrent());
        }
    }
}
