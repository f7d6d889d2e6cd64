/// <summary>
/// Rebuilds an ArgbColor through a FrameBuilder and creates fresh instances of itself via an
/// overridden factory.
/// </summary>
internal class MessageTransformer : ActionElement
{
    public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor value)
    {
        FrameBuilder builder = new FrameBuilder(value);
        builder.ajrg(jdt().aixz());
        // Keeps the input's abhd() value, so only the builder's output changes.
        return new ArgbColor(value.abhd(), builder.ajre());
    }

    protected override ActionElement __n4e07408562bedb8b60ce05c1()
    {
        ActionElement obj = new MessageTransformer();
        return obj;
    }

    public MessageTransformer()
    {
    }
}
