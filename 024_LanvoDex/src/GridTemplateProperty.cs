/*
 * Represents a grid template declaration. Its whole list of value tokens is handed to
 * GridTemplateValue without being parsed here.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class GridTemplateProperty : TypedProperty<GridTemplateValue>
{
    internal GridTemplateProperty(TokenReader itemWidthsArray, IList<TokenReader> itemWidths)
        : base(PropertyType.GridTemplate, itemWidthsArray, itemWidths)
    { }
/// <summary>
/// This constructor is private, like the parameterless one. Initial is its only caller in this
/// class.
/// </summary>
private GridTemplateProperty(GridTemplateValue value)
        : base(PropertyType.GridTemplate, value)
    { }
    private GridTemplateProperty()
    { }

    /// <summary>
    /// All tokens are passed through, so any validation or splitting is left to GridTemplateValue.
    /// No priority is read.
    /// </summary>
    internal override GridTemplateValue Header(IList<TokenReader> values)
    {
        return new GridTemplateValue(values);
    }
    protected override TypedProperty<GridTemplateValue> CreateEmpty()
    {
        return new GridTemplateProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static GridTemplateProperty Initial()
    {
        return new GridTemplateProperty(GridTemplateValue.Initial());
    }
}
