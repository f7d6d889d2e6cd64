/*
 * Captures everything the base stream writes as an in-memory string: Start drops any earlier
 * content and opens a new StringBuilder before the base write begins, AppendByte maps each emitted
 * byte through ByteTable, decodes it as ASCII and appends it before passing it on, and Complete
 * turns the buffer into the content that GetContent returns.
 */
using System;
using System.Text;


internal class AsciiTextWriter : ObjectStream, IBufferWriter {
    string content;
    StringBuilder builder;

    public AsciiTextWriter(WriterContext context, ObjectStream parent)
        : base(context, parent)
    {
        string[] strRadioButton = {" ", " "};

        this.TwoStateMarks = new byte[][] { 
                Encoding.ASCII.GetBytes(strRadioButton[0]),
                Encoding.ASCII.GetBytes(strRadioButton[1]),
        };
        string[] strCheckBox = {" ", "", " "};

        this.ThreeStateMarks = new byte[][] { 
                Encoding.ASCII.GetBytes(strCheckBox[0]),
                Encoding.ASCII.GetBytes(strCheckBox[1]),
                Encoding.ASCII.GetBytes(strCheckBox[2]),
        };

        SetNodes(new StreamNode[0]);
    }

    public string GetContent()
    {
        return content;
    }

    public void SetContent(string value)
    {
        content = value;
    }

    public override void Start()
    {
        // GetContent returns null from here until Complete runs, and AppendByte needs this
        // builder, so Start must come first.
        content = null;
        builder = new StringBuilder();
        base.BeginWrite();
    }

    protected override void AppendByte(int hp)
    {
        builder.Append(Encoding.ASCII.GetString(new byte[] { ByteTable[hp] }));
        base.EmitByte(hp);
    }

    public override void WriteObject(Object hv)
    {
        base.WriteValue(hv);
    }

    protected override void Complete()
    {
        content = builder.ToString();
        base.EndWrite();
    }
}
