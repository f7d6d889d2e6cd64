/// <summary>
/// Factory with a single method, CreateReader, that returns an IReader.
/// </summary>
internal interface IProvider
{
    IReader CreateReader();
}
