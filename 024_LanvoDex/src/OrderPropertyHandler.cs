/// <summary>
/// Handles the order property as a PropertyBase over CssPropertyValue, built from parsed component
/// values or from a ready value, and resolves a component list into a CssPropertyValue through a
/// PropertyValueReader.
/// </summary>
internal class OrderPropertyHandler : PropertyBase<CssPropertyValue>
{
    internal OrderPropertyHandler(ComponentValue pair, System.Collections.Generic.IList<ComponentValue> listPair)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Order, pair, listPair)
    {
    }

    internal OrderPropertyHandler(CssPropertyValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Order, value)
    {
    }

    /// <summary>
    /// Parameterless private constructor, reached only through CreateEmpty.
    /// </summary>
    private OrderPropertyHandler() : base()
    {
    }

    internal override CssPropertyValue Resolve(System.Collections.Generic.IList<ComponentValue> listPair)
    {
        // The reader gets ium() and the list, then acmk runs before acmi is read, and acmi's
        // result becomes a new CssPropertyValue.
        PropertyValueReader handler = new PropertyValueReader(ium(), listPair);
        handler.acmk();
        return new CssPropertyValue(handler.acmi());
    }

    protected override PropertyBase<CssPropertyValue> CreateEmpty()
    {
        return new OrderPropertyHandler();
    }

    public static OrderPropertyHandler Default()
    {
        // Goes through the value constructor with CssPropertyValue.iwd().
        return new OrderPropertyHandler(CssPropertyValue.iwd());
    }
}
