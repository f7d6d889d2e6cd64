/*
 * Models cursor as a CursorValue, created from a cascade token and its declaration tokens or
 * directly from a value, with CursorValue.CreateDefault as the initial value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// The 'cursor' property.
/// </summary>
internal class CursorProperty : CssPropertyValue<CursorValue>
{
    internal CursorProperty(Token cascadeToken, IList<Token> tokens)
        : base(PropertyType.Cursor, cascadeToken, tokens)
    {
    }


    internal CursorProperty(CursorValue cursor)
        : base(PropertyType.Cursor, cursor)
    {
    }


    private CursorProperty()
        : base()
    {
    }


    /// <summary>
    /// Returns a new, empty CursorProperty through the private constructor.
    /// </summary>
    protected override CssPropertyValue<CursorValue> CreateProperty()
    {
        return new CursorProperty();
    }


    public static CursorProperty InitialCursor()
    {
        return new CursorProperty(CursorValue.CreateDefault());
    }
}
