/// <summary>
/// A leaf matcher that collects text: the constructor installs one entry token, three terminators
/// and no children. Each scan step appends the current byte as an ASCII character, and when the
/// scan ends NotifyOwner turns the buffer into Text() before the owner's Process call. The base
/// FindMatch then calls GetSecond, which nulls text and starts a new buffer, so Text() holds the
/// collected text only inside that callback.
/// </summary>
internal class TextNode : PayloadMatcher {
    private string text;
    private System.Text.StringBuilder builder;
    public TextNode(BinaryPayload payload, PayloadMatcher parent) : base(payload, parent) {
        int key = 1;
        endTokens = new byte[][]{System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", key))};
        startTokens = new byte[][]{System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)), System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)), System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", key))};
        SetChildren(new TokenMatcher[0]);
    }
    public string Text() {
        return text;
    }
    public void SetText(string value) {
        text = value;
    }
    public override void GetSecond() {
        text = null;
        builder = new System.Text.StringBuilder();
        base.GetSecond();
    }
    protected override void SetFirst(int position) {
        builder.Append(System.Text.Encoding.ASCII.GetString(new byte[]{content[position]}));
        base.SetFirst(position);
    }
    public override void Process(object value) {
        base.Process(value);
    }
    protected override void NotifyOwner() {
        text = builder.ToString();
        base.NotifyOwner();
    }
}
