/// <summary>
/// Extends NamedBase with a string label.
/// </summary>
internal interface INamed : NamedBase
{
    string Label();
}
