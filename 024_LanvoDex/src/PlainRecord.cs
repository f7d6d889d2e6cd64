/// <summary>
/// Subclass of spr3361 that declares no members of its own.
/// </summary>
internal class PlainRecord : spr3361
{
}
