/// <summary>
/// Supplies a fresh ObjectFactory instance of its own type on every Create call.
/// </summary>
internal class ObjectFactory : ProviderBase
{
    public override ProviderObject Create()
    {
        return new ObjectFactory();
    }
}
