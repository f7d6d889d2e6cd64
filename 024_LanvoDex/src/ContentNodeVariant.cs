/// <summary>
/// Empty spr11406 subclass, a sibling of BaseContentNode, that declares only a parameterless
/// constructor.
/// </summary>
internal class ContentNodeVariant:spr11406 {
    public ContentNodeVariant() {
    }
}
