/*
 * Represents a pause-before declaration. ParseValue requires the normalized term to read as a
 * number through NumberParser, then stores both the term and the parsed CssAngle in a
 * ColumnWidthValue.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class PauseBeforeDeclaration : CssProperty<ColumnWidthValue>
{
    internal PauseBeforeDeclaration(ComponentValue2 term, IList<ComponentValue2> terms)
        : base(PropertyType.PauseBefore, term, terms)
    {
    }

    private PauseBeforeDeclaration()
        : base()
    {
    }

    internal PauseBeforeDeclaration(ColumnWidthValue value)
        : base(PropertyType.PauseBefore, value)
    {
    }

    internal override ColumnWidthValue ParseValue(IList<ComponentValue2> terms)
    {
        var list = new CssTokenReader(GetTerm(), terms);

        CssAngle length;

        // With allowZeroUnit set, any token that starts with a matching number passes and unmapped
        // units become plain numbers, so only a token with no leading number throws.
        if (!new NumberParser(true).TryParse(list.Normalized(), out length))
            throw new CssParseException(list.Normalized());

        return new ColumnWidthValue(list.Normalized(), length);
    }

    protected override CssProperty<ColumnWidthValue> Instance()
    {
        return new PauseBeforeDeclaration();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static PauseBeforeDeclaration CreateDefault()
    {
        return new PauseBeforeDeclaration(new ColumnWidthValue(ComponentValue2.CreateEmpty(), new CssAngle(0F, CssUnitType.Number)));
    }
}
