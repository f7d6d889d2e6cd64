/// <summary>
/// A font key type constructed from a name passed to its base.
/// </summary>
internal class NamedTextElement : FontKey
{
    public NamedTextElement(string name) :base(name)
    {
    }
}
