/// <summary>
/// Holds a Sequence and an untyped object Tag as mutable fields.
/// </summary>
internal class ResultHolder
{
    internal Sequence Sequence;
    internal object Tag;
}
