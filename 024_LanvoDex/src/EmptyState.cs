/// <summary>
/// A state whose CreateEmpty override returns a new EmptyState instance on every call.
/// </summary>
internal class EmptyState : ObjectStateBase {
    public override ObjectState CreateEmpty() {
        return new EmptyState();
    }
}
