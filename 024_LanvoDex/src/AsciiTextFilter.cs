internal class AsciiTextFilter:Context {
    private string text;
    private System.Text.StringBuilder buffer;
    public AsciiTextFilter(ParserContext parserContext,Context parent):base(parserContext,parent) {
        this.iup(true);
        this.itu=new byte[0][];
        this.itt=new byte[][] {System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", "spr7408_b0")),System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", "spr7408_b1")),System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", "spr7408_b2"))};
        this.buffer=new System.Text.StringBuilder();
    }
    public string Text {
        get {
            return this.text;
        }
        set {
            this.text=value;
        }
    }
    public override void __n0e17daca5f3e175f448bacac() {
        this.text=null;
        this.buffer=new System.Text.StringBuilder();
        base.iuk();
    }
    protected override bool TryGetBytes(int index,out byte[] bytes,out int length) {
        // Succeeds with an empty array and echoes index as length, so this step yields no bytes of
        // its own.
        length=index;
        bytes=new byte[0];
        return true;
    }
    protected override void AppendByte(int index) {
        // Each byte is decoded alone, and .NET's ASCII decoding turns bytes above 127 into '?'.
        this.buffer.Append(System.Text.Encoding.ASCII.GetString(new byte[] {this.itw[index]}));
        base.iui(index);
    }
    protected override void Finish() {
        this.text=this.buffer.ToString();
        base.iup();
    }
}
