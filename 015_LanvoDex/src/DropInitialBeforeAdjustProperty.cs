using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/*
 * Process drop initial before adjust
 * Converts CSS drop initial before adjust descriptor
 */
internal class DropInitialBeforeAdjustProperty : CssPropertyValue<DropInitialBeforeAdjustValue>
{
    internal DropInitialBeforeAdjustProperty(Token token, IList<Token> tokens) 
        : base(PropertyType.DropInitialBeforeAdjust, token, tokens)
    { }
    /*
     * Initialise a new DropInitialBeforeAdjust with the given drop initial before adjust
     */
    internal DropInitialBeforeAdjustProperty(DropInitialBeforeAdjustValue value)
        : base(PropertyType.DropInitialBeforeAdjust, value) { }

    private DropInitialBeforeAdjustProperty()
    { }

    /*
     * Returns a new DropInitialBeforeAdjust based on the given token list.
     */
    internal override DropInitialBeforeAdjustValue ParseValue(IList<Token> tokens)
    {
        var values = new DeclarationValues(Reader(), tokens);
        values.Validate();
        return new DropInitialBeforeAdjustValue(values.FirstValue);
    }

    /*
     * Returns a new drop initial before adjust property
     */
    protected override CssPropertyValue<DropInitialBeforeAdjustValue> CreateInstance() {
        return new DropInitialBeforeAdjustProperty();
    }

    public static DropInitialBeforeAdjustProperty GetInitial()
    {
        return new DropInitialBeforeAdjustProperty(DropInitialBeforeAdjustValue.CreateDefault());
    }
}
