/// <summary>
/// Matches only when lff().jbt() exactly equals the Width from context.wzs(); the minimum and
/// maximum width conditions override this comparison.
/// </summary>
internal class WidthEqualsCondition : WidthCondition, ICondition {
    public WidthEqualsCondition(ComponentValue feature, ComponentValue value) : base(feature, value) { }

    public override bool __n5feceb66ffc86f38d952786c(LayoutContext context) {
        return (lff().jbt()) == context.wzs().Width;
    }
}
