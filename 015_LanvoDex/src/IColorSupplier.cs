/// <summary>
/// Produces a new IStringSink through its only method, CreateSink.
/// </summary>
internal interface IColorSupplier
{
    IStringSink CreateSink();
}
