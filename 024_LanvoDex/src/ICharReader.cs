/// <summary>
/// Reads one character from an Equatable source on each call.
/// </summary>
internal interface ICharReader
{
    char Read(Equatable source);
}
