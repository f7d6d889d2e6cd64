/*
 * Token filter that copies each byte it is handed into a string while tracking parenthesis depth.
 * SetFirst appends the byte and adjusts the depth, FindToken matches its decoded token only when
 * the depth is zero, and NotifyOwner publishes the collected text as Result.
 */
using System.Text;

internal class ParenStringFilter : TokenFilter
{
    private string date;
    private StringBuilder builder;
    private int _depth;

    public ParenStringFilter(TokenFilter parent, byte[] data)
        : base(parent, data)
    {
        string text = LanvoDex.Actions.PdfNamedAction.DecryptString(@"mʚ", 13);
        EomMode(true);
        startTokens = new byte[0][];
        endTokens = new byte[1][];
        endTokens[0] = Encoding.ASCII.GetBytes(text);
        builder = new StringBuilder();
    }

    public string Result
    {
        get { return date; }
        set { this.date = value; }
    }

    /// <summary>
    /// Clears Result, depth and buffer before the base reset, so a reused filter starts empty.
    /// </summary>
    public override void GetSecond()
    {
        date = null;
        _depth = 0;
        this.builder = new StringBuilder();
        base.GetSecond();
    }

    protected override byte[] FindToken(int position, out int scanPosition)
    {
        scanPosition = -1;
        byte[] s = Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString(@"\", 1));

        if (ByteTextHelpers.MatchesAt(content, position, s) && _depth == 0)
        {
            scanPosition = position;
            return s;
        }
        return null;
    }

    protected override void SetFirst(int position)
    {
        // 40 and 41 are ASCII '(' and ')', e.g. after "a(b)" the depth is back at 0, so FindToken
        // can match again.
        if (content[position] == 40)
            _depth++;
        else if (content[position] == 41)
            _depth--;
        builder.Append(Encoding.ASCII.GetString(new byte[] { content[position] }));
        base.SetFirst(position);
    }

    protected override void NotifyOwner()
    {
        date = builder.ToString();
        base.NotifyOwner();
    }
}
