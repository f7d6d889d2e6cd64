/// <summary>
/// Forwards Resolve and Evaluate to the resource found through the request, falling back to a fixed
/// brush or color when there is none; Apply does nothing, and Clone keeps no state.
/// </summary>
internal class DefaultStyleResolver : FontResource, IStateProvider {
    public override BrushRecord Resolve(ColorRequest request) {
        FontResource resource = request.akij().__n5feceb66ffc86f38d952786c();
        if (resource == null)
            return BrushRecord.reb();
        return resource.Resolve(request);
    }
    public override void Apply(IItemList items) {
    }
    public override FontResource Clone() {
        return new DefaultStyleResolver();
    }
    public override ColorValue Evaluate(ColorRequest request) {
        FontResource resource = request.akij().__n5feceb66ffc86f38d952786c();
        if (resource == null)
            return ColorValue.aapi;
        return resource.Evaluate(request);
    }
}
