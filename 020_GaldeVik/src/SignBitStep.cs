/// <summary>
/// Only when bit 31 of context.aep() is set, wraps the context in a bz and passes it, the context
/// and context.aeo() to sprᤒ.ᜀ.
/// </summary>
internal class SignBitStep : sprᣭ
{
    internal SignBitStep()
    {
    }

    private static sprᣔ Process(sprᤠ context, sprᣔ state)
    {
        bz bzstate = new bz(context);
        sprᤒ.ᜀ(bzstate, context, state);
        return state;
    }


    internal override void ᜀ(sprᤠ context)
    {
        if ((context.aep() & 2147483648L) > 0L)
        {
            Process(context, context.aeo());
        }
    }

    internal override sprᣨ ᜀ()
    {
        return new SignBitStep();
    }
}
