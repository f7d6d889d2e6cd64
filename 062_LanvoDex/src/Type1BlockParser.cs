/// <summary>
/// Gathers the results of a token-delimited block by handing the content to one Type1ObjectParser
/// child and saving what that child produces. GetSecond puts in a new DataHolder before the base
/// logic runs. Each later Process call adds the Stack() of an object parser to holder.Data and then
/// passes the item to the base, so a holder must be in place first.
/// </summary>
internal class Type1BlockParser : TokenParser {
    private DataHolder holder;
    public Type1BlockParser(BinaryPayload payload, TokenParser parent) : this(payload, parent, false) {
    }
    public Type1BlockParser(BinaryPayload payload, TokenParser parent, bool option) : base(payload, parent) {
        {
            int d = 4;
            SetFlag(true);
            // Two end markers and one start marker are built, all decrypted with key 4.
            endTokens = new byte[][] { System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", d)), System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", d)) };
            startTokens = new byte[][] { System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", d)) };
            SetChildren(new ParserNode[] { new Type1ObjectParser(payload, this, option, false) });
        }
    }

    public DataHolder Holder {
        get {
            return holder;
        }
        set {
            holder = value;
        }
    }

    public override void GetSecond() {
        {
            // Each block starts with an empty holder, so results from earlier blocks are not
            // carried over.
            holder = new DataHolder();
            base.GetSecond();
        }
    }

    protected override void SetFirst(int value) {
        {
            base.SetFirst(value);
        }
    }

    public override void Process(object item) {
        {
            Type1ObjectParser objectParser = default(Type1ObjectParser);
            // Items that are not object parsers skip collection and only reach the base.
            if ((objectParser = item as Type1ObjectParser) != null) {
                holder.Data.Add(objectParser.Stack());
            }
            base.Process(item);
        }
    }
}
