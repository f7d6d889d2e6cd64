using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

/// <summary>
/// Represents the height value.
/// </summary>
internal class HeightProperty : CssPropertyBase2<CssLength3>
{
    /// <summary>
    /// Initializes a new instance of the HeightProperty class.
    /// </summary>
    internal HeightProperty( CssToken token, IList<CssToken> tokens )
        : base( PropertyType.Height, token, tokens )
    {
    }

    /// <summary>
    /// Initializes a new instance of the HeightProperty class.
    /// </summary>
    internal HeightProperty( CssLength3 value )
        : base( PropertyType.Height, value )
    {
    }

    /// <summary>
    /// Initializes a new instance of the HeightProperty class.
    /// </summary>
    private HeightProperty()
    {
    }

    /// <summary>
    /// Clones the property value.
    /// </summary>
    /// <returns>The clone.</returns>
    protected override CssPropertyBase2<CssLength3> CreateDefaultValue()
    {
        return new HeightProperty();
    }

    /// <summary>
    /// Returns the initial value.
    /// </summary>
    /// <returns>The instance which represents the initial value.</returns>
    public static HeightProperty CreateDefaultHeight()
    {
        return new HeightProperty( CssLength3.CreateDefault() );
    }
}
