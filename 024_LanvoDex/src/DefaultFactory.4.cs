/// <summary>
/// Subclass of sprẕ whose ᜎ override returns a new DefaultFactory on every call.
/// </summary>
internal class DefaultFactory : sprẕ
{
    public DefaultFactory()
    {
    }

    public override sprḋ ᜎ()
    {
        return new DefaultFactory();
    }
}
