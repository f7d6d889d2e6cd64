/// <summary>
/// Matches when context.wzu().xad() equals thu(), or exceeds it when thu() is 0, as with the
/// one-argument constructor, which passes 0; a negative thu() throws at construction.
/// </summary>
internal class ValueCountCondition : ValueCondition, ICondition {
    public ValueCountCondition(ComponentValue feature, ComponentValue value) : base(feature, value) {
        if (thu() < 0) throw new CssParseException(value);
    }

    public ValueCountCondition(ComponentValue feature) : base(feature, 0) { }

    public override bool __n5feceb66ffc86f38d952786c(LayoutContext context) {
        if (thu() == 0) {
            return (context.wzu().xad()) > thu();
        } else return (context.wzu().xad()) == thu();
    }
}
