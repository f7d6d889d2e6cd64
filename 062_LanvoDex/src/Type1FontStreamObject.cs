/// <summary>
/// Matches a delimited block of a Type 1 font stream, with three start byte sequences and one end
/// byte sequence, and turns its content into records. Each TextNode child passed to Process is
/// stored as a string-typed ObjectRecord in the holder's data. GetSecond creates a new holder
/// before the base logic runs, so records from an earlier block are not carried over.
/// </summary>
internal class Type1FontStreamObject : BlockTokenMatcher {
    private DataHolder holder;
    public Type1FontStreamObject(BinaryPayload payload, BlockTokenMatcher parent) : base(payload, parent) {
        int key = 1;
        endTokens = new byte[][]{System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", key))};
        startTokens = new byte[][]{System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)), System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)), System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", key))};
        SetChildren(new TokenMatcher[]{new TextNode(payload, this)});
    }
    public DataHolder Holder() {
        return holder;
    }
    public void Holder(DataHolder value) {
        holder = value;
    }
    public override void GetSecond() {
        holder = new DataHolder();
        base.GetSecond();
    }
    protected override void SetFirst(int value) {
        base.SetFirst(value);
    }
    public override void Process(object item) {
        // Items that are not TextNode go straight to the base Process with no record. Holder() is
        // null until GetSecond or the setter has run, so a TextNode must not arrive before then.
        TextNode node = item as TextNode;
        if (node != null) {
            ObjectRecord record = new ObjectRecord();
            record.SetValue(node.Value());
            record.SetType(LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects.ObjectTypeEnum.String);
            Holder().Data().Add(record);
        }
        base.Process(item);
    }
}
