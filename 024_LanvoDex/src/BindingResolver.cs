/// <summary>
/// Turns a sprᤢ into a ColorValue2 by evaluating its rbe() result against the context given at
/// construction; ResolveChild evaluates rbf().ᜅ() instead, returning ColorValue2.ទ when that is
/// null.
/// </summary>
internal class BindingResolver : IResolver2
{
    private readonly Context context;

    public BindingResolver(Context A_0)
    {
        context = A_0;
    }

    public ColorValue2 Resolve(sprᤢ A_0)
    {
        return A_0.rbe().ᜀ(context);
    }

    ColorValue2 IResolver2.ᜀ(sprᤢ A_0)
    {
        return this.Resolve(A_0);
    }

    public ColorValue2 ResolveChild(sprᤢ A_0)
    {
        if (A_0.rbf().ᜅ() == null)
        {
            return ColorValue2.ទ;
        }
        return A_0.rbf().ᜅ().ᜀ(context);
    }
}
