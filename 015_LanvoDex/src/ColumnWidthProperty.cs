/*
 * Represents the column-width property, parsed into a NumberProperty from the first value of the
 * declaration. CreateInitial gives the normal value, and CreateInstance returns an empty instance
 * for the base class.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

// http://www.w3.org/TR/2007/WD-css3-multicol-20070604/#propdef-column-width
internal class ColumnWidthProperty : CssPropertyValue<NumberProperty>
{
    internal ColumnWidthProperty(Token token, IList<Token> tokens) :
        base(PropertyType.ColumnWidth, token, tokens)
    { }

    internal ColumnWidthProperty(NumberProperty value) :
        base(PropertyType.ColumnWidth, value)
    { }

    private ColumnWidthProperty()
    { }

    internal override NumberProperty ParseValue(IList<Token> tokens)
    {
        // Validate is called before FirstValue is read. Only the first value is kept, and any
        // later values are ignored here.
        DeclarationValues extractor = new DeclarationValues(Reader(), tokens);
        extractor.Validate();
        return new NumberProperty(extractor.FirstValue);
    }

    protected override CssPropertyValue<NumberProperty> CreateInstance()
    {
        return new ColumnWidthProperty();
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public static ColumnWidthProperty CreateInitial()
    {
        // The initial column width is the value built by NumberProperty.CreateNormal.
        return new ColumnWidthProperty(NumberProperty.CreateNormal());
    }
}
