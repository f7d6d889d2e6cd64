/*
 * Gathers the bytes passing through a filter stream into a string. Begin clears Text and starts a
 * new builder, and AppendByte adds each byte as one ASCII character before passing it on through
 * HandleByte. Complete then stores the built string in Text and flushes. Begin must run before any
 * byte arrives, because builder stays null until then.
 */
using System.Text;

internal class AsciiStringWriter : FilterStreamBase, IObjectHandler
{
    public AsciiStringWriter(TableData data, FilterStreamBase next)
        : base(data, next)
    {
        this.markers = new byte[][] { Encoding.ASCII.GetBytes("") };
        this.delimiters = new byte[][] { Encoding.ASCII.GetBytes(""), Encoding.ASCII.GetBytes(""), Encoding.ASCII.GetBytes("") };
        base.SetTokenHandlers(new ITokenHandler[0]);
    }

    public string Text
    {
        get
        {
            return this.text;
        }
        set
        {
            this.text = value;
        }
    }

    public override void Begin()
    {
        this.text = null;
        this.builder = new StringBuilder();
        base.Reset();
    }

    public override void WriteObject(object value)
    {
        base.HandleObject(value);
    }

    protected override void Complete()
    {
        this.text = this.builder.ToString();
        base.FlushOutput();
    }

    protected override void AppendByte(int index)
    {
        // Each byte is decoded on its own, and Encoding.ASCII turns bytes above 127 into '?'.
        this.builder.Append(Encoding.ASCII.GetString(new byte[] { this.buffer[index] }));
        base.HandleByte(index);
    }

    private string text;

    private StringBuilder builder;
}
