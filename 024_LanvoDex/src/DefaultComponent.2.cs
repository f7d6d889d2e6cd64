/// <summary>
/// Component type whose only member, an empty constructor, leaves all behaviour to ComponentBase.
/// </summary>
internal class DefaultComponent : ComponentBase {
    public DefaultComponent() {
    }
}
