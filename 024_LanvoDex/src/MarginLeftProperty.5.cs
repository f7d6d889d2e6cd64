using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Summary description for MarginLeftProperty
/// </summary>
internal class MarginLeftProperty : CssProperty<MarginValue>
{
    /// <summary>
    /// Initializes a new instance of the MarginLeftProperty class
    /// </summary>
    internal MarginLeftProperty(CssTerm token, IList<CssTerm> values)
        : base(PropertyType.MarginLeft, token, values)
    { }
    /// <summary>
    /// Initializes a new instance of the MarginLeftProperty class
    /// </summary>
    internal MarginLeftProperty(MarginValue generatedValue)
        : base(PropertyType.MarginLeft, generatedValue)
    { }
    private MarginLeftProperty() : base() { }
    ///<inheritdoc/>
    protected override CssProperty<MarginValue> CreateInstance()
    {
        return new MarginLeftProperty();
    }
    /// <summary>
    /// Creates an instance of MarginLeftProperty
    /// </summary>
    /// <remarks>This is a default initializer</remarks>
    public static MarginLeftProperty Default()
    {
        return new MarginLeftProperty(MarginValue.Zero());
    }
}
