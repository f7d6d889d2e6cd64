/// <summary>
/// Subclass of spr1751 that declares no members of its own.
/// </summary>
internal class PlainNode : spr1751
{
}
