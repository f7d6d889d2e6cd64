/// <summary>
/// Subclasses ElementBase without adding or overriding anything, so it behaves exactly like its
/// base.
/// </summary>
internal class PlainElement : ElementBase
{
}
