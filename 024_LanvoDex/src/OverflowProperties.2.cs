using LanvoDex.General.Paper.Css.Model;

internal class OverflowProperties : StyleBase
{
    internal OverflowProperties(ParentStyle A_0)
        : base(A_0)
    {
    }

    /// <summary>
    /// Returns the overflow-x property of the dom element.
    /// </summary>
    public Overflow OverflowX
    {
        get
        {
            // When overflow-x is not declared, the property falls back to
            // FirstSideDeclaration.Default.
            return this.GetProperty<FirstSideDeclaration>(PropertyType.OverflowX, FirstSideDeclaration.Default).GetValue().ToOverflow();
        }
    }

    /// <summary>
    /// Returns the overflow-y property of the dom element.
    /// </summary>
    public Overflow OverflowY
    {
        get
        {
            // When overflow-y is not declared, the property falls back to
            // OverflowYProperty.Default.
            return this.GetProperty<OverflowYProperty>(PropertyType.OverflowY, OverflowYProperty.Default).GetValue().ToOverflow();
        }
    }

    public OverflowStyleValue OverflowStyle
    {
        get
        {
            return this.GetProperty<OverflowStyleProperty>(PropertyType.OverflowStyle, OverflowStyleProperty.Default).GetValue();
        }
    }
}
