/*
 * Adapts TokenizerBase to plain text: the constructors default to a new TextRun, and the other
 * members cast plain-text run and token ids to the base types, then cast the results back.
 */
using RenvoNex.Implementation.IO;
using RenvoNex.Implementation.IO.Plain;

internal class PlainTextTokenizer : TokenizerBase
{
    public PlainTextTokenizer(char[] buffer, int length) : this(new TextRun(), buffer, length)
    {
    }

    public PlainTextTokenizer(TextRun run, char[] buffer, int length) : base(run, buffer, length)
    {
    }

    public void AddSpecialRun(PlainRunType special, int offset, int length)
    {
        base.SetTokenId(RunType.Special, RunTextType.Unknown, (uint) special, LastBuffer, offset, length);
    }

    public PlainTokenId ConvertTokenId(PlainTokenId special)
    {
        // The byte cast keeps only the low 8 bits of the id before it is converted to TokenId.
        return (PlainTokenId) base.SetTokenId((TokenId) ((byte) special));
    }

    public PlainTokenId ConvertTokenId(PlainTokenId special, int runLength)
    {
        return (PlainTokenId) base.SetTokenId((TokenId) ((byte) special), runLength);
    }

    public TextRun GetBuffer
    {
        get { return (TextRun) base.Token; }
    }
}
