/// <summary>
/// Wraps a single target item list and computes its value by resolving that target with no
/// modifier, or a fixed color when unset. Duplicate clones the target, so the copy does not share
/// it.
/// </summary>
internal class ItemContainer : ActionItem, IStateProvider {
    private IItemList target;
    [System.Runtime.CompilerServices.SpecialName]
    public IItemList Target() {
        return target;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Target(IItemList value) {
        target = value;
    }
    protected override ColorValue ComputeValue(ChartHost host) {
        if (Target() != null) {
            return Target().Resolve(host, (ColorModifier)null);
        }
        return ColorValue.aapi;
    }
    public override IItemList Duplicate() {
        ItemContainer copy = new ItemContainer();
        if (Target() != null) {
            copy.Target(Target().Clone());
        }
        __n3fdba35f04dc8c462986c992((ActionItem)copy);
        return copy;
    }
    public override void AssignTarget(IItemList value) {
        Target(value);
    }
}
