/*
 * Parses literal strings, with start tokens "(", ")" and "/" and an end token "/", through a
 * single LiteralStringToken child. GetSecond gives each pass a new DataHolder. Process turns each
 * literal string into a String-typed ObjectRecord and adds it to that holder's data.
 */
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;
using System;
using System.Text;


internal class StringObject : sprὖ
{
    public StringObject(BinaryPayload A_0, sprὖ A_1)
        : base(A_0, A_1)
    {
        endTokens = new byte[][] { Encoding.ASCII.GetBytes("/") };
        startTokens = new byte[][] {
			Encoding.ASCII.GetBytes("("),
			Encoding.ASCII.GetBytes(")"),
			Encoding.ASCII.GetBytes("/"),
		};
        this.ᜀ(new sprṜ[] { new LiteralStringToken(A_0, this) });
    }
    private DataHolder table;

    public DataHolder Table()
    {
        return this.table;
    }

    public void SetTable(DataHolder A_0)
    {
        this.table = A_0;
    }

    /// <inheritdoc />
    public override void GetSecond()
    {
        // The table must exist before parsing, because Process writes into it with no null check.
        this.table = new DataHolder();
        base.GetSecond();
    }

    /// <inheritdoc />
    protected override void SetFirst(int A_0)
    {
        base.SetFirst(A_0);
    }

    /// <inheritdoc />
    public override void Process(Object A_0)
    {
        LiteralStringToken a;
        if ((a = A_0 as LiteralStringToken) != null)
        {
            // Each literal gets its own record with its value and type String, so a list of
            // literals makes one record per literal.
            ObjectRecord obj = new ObjectRecord();
            obj.ᜀ((object)a.Value());
            obj.ᜀ(ObjectTypeEnum.String);
            this.Table().Data().ᜀ(obj);
        }
        // Every object reaches the base class, including ones that were not literals.
        base.Process(A_0);
    }
}
