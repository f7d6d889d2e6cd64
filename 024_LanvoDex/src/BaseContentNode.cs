/// <summary>
/// Empty subclass of spr11406 with only a parameterless constructor and no added state.
/// </summary>
internal class BaseContentNode:spr11406 {
    public BaseContentNode() {
    }
}
