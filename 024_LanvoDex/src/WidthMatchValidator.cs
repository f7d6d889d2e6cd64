/// <summary>
/// Condition that holds when the value from kzr().iwo() equals the context's wnh().Width.
/// </summary>
internal class WidthMatchValidator : LayoutRule, ICondition {
    public WidthMatchValidator(ComponentValue2 left, ComponentValue2 right) : base(left, right) {
    }
    public override bool __n5feceb66ffc86f38d952786c(ElementContext context) {
        // Compared with ==, so only an exact match passes.
        return kzr().iwo() == context.wnh().Width;
    }
}
