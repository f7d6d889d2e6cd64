/*
 * Specialises CssStructValue for break-before. Parsing comes from the base type, and this class
 * supplies the PropertyType.BreakBefore tag, a blank-instance factory and Auto as the initial
 * value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/*
 * Break-before property parser
 */
internal class BreakBeforeProperty : CssStructValue<Break> {
    internal BreakBeforeProperty(Token token, IList<Token> tokens) : 
    base(PropertyType.BreakBefore, token, tokens)
    {
    }

    internal BreakBeforeProperty(Break value) : base(PropertyType.BreakBefore,
    value)
    {
    }

    private BreakBeforeProperty()
    {
    }

    /*
     * Create a property parser for break before
     */
    protected override CssPropertyValue<StructValue<Break>> CreateInstance()
    {
        return new BreakBeforeProperty();
    }

    /*
     * Returns an initial property
     */
    public static BreakBeforeProperty GetInitial()
    {
        // Each call returns a new property holding Break.Auto.
        return new BreakBeforeProperty(Break.Auto);
    }
}
