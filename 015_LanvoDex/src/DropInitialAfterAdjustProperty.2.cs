/*
 * Binds the DropInitialAfterAdjust property type to DropInitialAfterAdjustValue, which is built
 * from a single token. CreateInitial starts from the value's default, and CreateInstance returns a
 * blank instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class DropInitialAfterAdjustProperty : TypedStyleProperty<DropInitialAfterAdjustValue> {
    internal DropInitialAfterAdjustProperty(TokenReader nameToken, IList<TokenReader> tokens) : base(PropertyType.DropInitialAfterAdjust, nameToken, tokens) {
    }
    internal DropInitialAfterAdjustProperty(DropInitialAfterAdjustValue value) : base(PropertyType.DropInitialAfterAdjust, value) {
    }
    private DropInitialAfterAdjustProperty() {
    }
    internal override DropInitialAfterAdjustValue TypedValue(IList<TokenReader> tokens) {
        // Reads through SingleValueReader and builds the value from the one token it yields, so
        // checking what that token may be is left to DropInitialAfterAdjustValue.
        SingleValueReader reader = new SingleValueReader(GetNameToken(), tokens);
        reader.Read();
        return new DropInitialAfterAdjustValue(reader.Token());
    }
    protected override TypedStyleProperty<DropInitialAfterAdjustValue> CreateInstance() {
        return new DropInitialAfterAdjustProperty();
    }
    public static DropInitialAfterAdjustProperty CreateInitial() {
        return new DropInitialAfterAdjustProperty(DropInitialAfterAdjustValue.CreateDefault());
    }
}
