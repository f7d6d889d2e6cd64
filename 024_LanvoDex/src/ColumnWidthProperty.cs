using System.Collections.Generic;

internal class ColumnWidthProperty : CssProperty<ColumnWidthValue>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ColumnWidthProperty" /> class.
    /// </summary>
    /// <param name="left">The left.</param>
    /// <param name="right">The right.</param>
    internal ColumnWidthProperty(ComponentValue2 left, IList<ComponentValue2> right)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.ColumnWidth, left, right)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ColumnWidthProperty" /> class.
    /// </summary>
    /// <param name="associatedValue">The associated value.</param>
    internal ColumnWidthProperty(ColumnWidthValue associatedValue)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.ColumnWidth, associatedValue)
    {
    }

    /// <summary>
    /// Prevents a default instance of the <see cref="ColumnWidthProperty" /> class from being created.
    /// </summary>
    private ColumnWidthProperty()
    {
    }

    /// <summary>
    /// Aggregates the value.
    /// </summary>
    /// <param name="values">The values.</param>
    /// <returns></returns>
    internal override ColumnWidthValue AggregateValue(IList<ComponentValue2> values)
    {
        var lt = new CssTokenReader(Base, values);
        lt.MoveNext();
        return new ColumnWidthValue(lt.Current);
    }

    /// <summary>
    /// Creates a new empty instance.
    /// </summary>
    /// <returns></returns>
    protected override CssProperty<ColumnWidthValue> CreateInstance()
    {
        return new ColumnWidthProperty();
    }

    public static ColumnWidthProperty CreateDefault
    {
        get
        {
            return new ColumnWidthProperty(ColumnWidthValue.Initial);
        }
    }
}
