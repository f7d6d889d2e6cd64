using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/*
 * Direction keyword property parser
 */
internal class DirectionProperty : CssStructValue<Direction> {
    internal DirectionProperty(Token token, IList<Token> tokens) : 
    base(PropertyType.Direction, token, tokens)
    {
    }
    /*
     * Initialise a new text direction with the given direction
     */
    internal DirectionProperty(Direction value) : base(PropertyType.Direction, value)
    {
    }

    private DirectionProperty()
    {
    }

    /*
     * Create a new Direction parser
     */
    protected override CssPropertyValue<StructValue<Direction>> CreateInstance()
    {
        return new DirectionProperty();
    }

    /*
     * Returns an initial text direction
     */
    public static DirectionProperty GetInitial()
    {
        return new DirectionProperty(Direction.Ltr);
    }
}
