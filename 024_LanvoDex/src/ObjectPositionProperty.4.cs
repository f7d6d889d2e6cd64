using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents the object position value.
/// </summary>
internal class ObjectPositionProperty : CssPropertyBase2<CssPositionValue>
{
    /// <summary>
    /// Initializes a new instance of the ObjectPositionProperty class.
    /// </summary>
    private ObjectPositionProperty()
    {
    }

    /// <summary>
    /// Initializes a new instance of the ObjectPositionProperty class.
    /// </summary>
    internal ObjectPositionProperty( CssToken token, IList<CssToken> tokens )
        : base( PropertyType.ObjectPosition, token, tokens )
	{
    }

    /// <summary>
    /// Initializes a new instance of the ObjectPositionProperty class.
    /// </summary>
    internal ObjectPositionProperty( CssPositionValue value )
        : base( PropertyType.ObjectPosition, value )
    {
    }

    /// <summary>
    /// Sets the tokens.
    /// </summary>
    internal override CssPositionValue CreateFromList( IList<CssToken> tokens )
    {
    	if ( tokens.Count == 0 )
        {
        	throw new CssParseException2( GetNameToken() );
        }
        return new CssPositionValue( tokens );
    }

    /// <summary>
    /// Clones the property value.
    /// </summary>
    protected override CssPropertyBase2<CssPositionValue> CreateDefaultValue()
    {
        return new ObjectPositionProperty();
    }

    /// <summary>
    /// Returns the initial value.
    /// </summary>
    /// <returns>The instance which represents the initial value.</returns>
    public static ObjectPositionProperty CreateDefaultPosition()
    {
        return new ObjectPositionProperty( CssPositionValue.CreateDefault() );
    }
}
