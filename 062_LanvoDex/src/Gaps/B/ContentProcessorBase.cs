/// <summary>
/// The char-string target base (015 DelegatingWrapper) under the member names of the 015 ContentRenderer.4
/// copy of the Type 2 char-string interpreter: ExecuteOperator for ProcessOperator, State() for the glyph
/// state Bounds(), Stack() for the operand stack Style().
/// </summary>
internal abstract class ContentProcessorBase : DelegatingWrapper
{
    public ContentProcessorBase(IObjectModel inner) : base(inner)
    {
    }

    public abstract void ExecuteOperator(string name);

    public override void ProcessOperator(string name)
    {
        ExecuteOperator(name);
    }

    public ResourceHolder2 State()
    {
        return Bounds();
    }

    public PostScriptStack Stack()
    {
        return Style();
    }
}
