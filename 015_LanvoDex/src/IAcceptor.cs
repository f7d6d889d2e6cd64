/// <summary>
/// Receives an EmbeddedFile through its single Accept method, returning nothing.
/// </summary>
internal interface IAcceptor
{
    void Accept(EmbeddedFile file);
}
