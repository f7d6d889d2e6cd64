internal partial class PartInfo
{
    /// <summary>
    /// Plain text properties, each null until assigned.
    /// </summary>
    internal string Title;
    internal string Author;
    internal string Subject;
    internal string Keywords;
    internal string Comments;
}
