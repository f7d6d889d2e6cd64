/*
 * Gathers fed bytes into a string while counting '(' and ')' nesting. ProcessByte updates the
 * count and appends the byte, ReadBytes reports a marker match only at zero nesting, and Finish
 * stores the text in DecodedText and then notifies the owner. Reset clears the text, the count and
 * the builder.
 */
using System;
using System.Text;
using LanvoDex.Actions;

internal class LiteralStringFilter : PatternNode
{
    private string val;
    private StringBuilder sb;
    private int parents_blanse;
    public LiteralStringFilter(PatternNode parent, byte[] data)
        : base(parent, data)
    {
        this.SetFinished(true);
        this.StartMarkers = new Byte[][] { Encoding.ASCII.GetBytes(
                PdfNamedAction.b("\x8624\xa956\xac43\xab45\xacda\xa865", 0))};
        this.EndMarkers = new Byte[0][];
        sb = new StringBuilder();
    }

    public string DecodedText
    {
        get { return this.val; }
        set { this.val = value; }
    }

    public override void Reset()
    {
        val = null;
        parents_blanse = 0;
        sb = new StringBuilder();
        base.Reset();
    }

    protected override byte[] ReadBytes(int position, out int length)
    {
        length = -1;
        byte[] marker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 0));
        if (!ByteArrayHelper.MatchesAt(Data, position, marker))
            return null;
        // Example: after one '(' the count is 1, so no match is reported until the matching ')'
        // brings it back to 0.
        if (parents_blanse != 0)
            return null;
        length = position;
        return marker;
    }

    protected override void ProcessByte(int position)
    {
        if (Data[position] == '(')
            parents_blanse++;
        else if (Data[position] == ')')
            parents_blanse--;
        // Each byte is decoded alone as ASCII, so bytes above 127 come out as '?'.
        sb.Append(Encoding.ASCII.GetString(new Byte[] { Data[position] }));
        base.AdvancePosition(position);
    }

    protected override void Finish()
    {
        val = sb.ToString();
        base.NotifyOwner();
    }
}
