/// <summary>
/// Holds a byte payload together with a label, a comment and an attached object.
/// </summary>
internal class BinaryRecord
{
    internal byte[] Data;
    internal string Label;
    internal string Comment;
    internal object Attachment;

    public BinaryRecord()
    {
    }
}
