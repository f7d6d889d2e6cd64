/// <summary>
/// Holds text, starting empty, with a target picture and flags.
/// </summary>
internal class TextHolder3
{
    private ChannelKind channel;
    internal Picture2 target;
    private object tag;
    internal string text = "";
    internal CellFlags3 comment;
}
