/*
 * Defines two properties. LineStackingShift maps to its enum through CssStructValue and defaults
 * to ConsiderShifts. Icon wraps the first declaration token in a UrlValue and defaults to an empty
 * UrlValue.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

internal class LineStackingShiftProperty : CssStructValue<LineStackingShift>
{
    internal LineStackingShiftProperty(Token expression, IList<Token> original) : base(PropertyType.LineStackingShift, expression, original) { }
    internal LineStackingShiftProperty(LineStackingShift LineStackingShift) : base(PropertyType.LineStackingShift, LineStackingShift) { }
    private LineStackingShiftProperty() { }
    protected override CssPropertyValue<StructValue<LineStackingShift>> CreateInstance()
    {
        return new LineStackingShiftProperty();
    }
    /// <summary>
    /// Each call returns a new instance holding ConsiderShifts.
    /// </summary>
    public static LineStackingShiftProperty CreateDefault()
    {
        return new LineStackingShiftProperty(LineStackingShift.ConsiderShifts);
    }
}

internal class IconProperty : CssPropertyValue<UrlValue>
{
    private IconProperty() { }
    internal IconProperty(Token expression, IList<Token> original) : base(PropertyType.Icon, expression, original) { }
    internal IconProperty(UrlValue icon) : base(PropertyType.Icon, icon) { }
    /// <summary>
    /// Same shape as the other UrlValue properties: the token from FirstValue is wrapped without a
    /// kind check.
    /// </summary>
    internal override UrlValue ParseValue(IList<Token> expressions)
    {
        DeclarationValues parser = new DeclarationValues(Reader(), expressions);
        return new UrlValue(parser.FirstValue);
    }
    protected override CssPropertyValue<UrlValue> CreateInstance()
    {
        return new IconProperty();
    }
    /// <summary>
    /// An empty UrlValue stands for no icon being set.
    /// </summary>
    public static IconProperty CreateDefault()
    {
        return new IconProperty(UrlValue.CreateEmpty());
    }
}
