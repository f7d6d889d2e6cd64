/// <summary>
/// Accumulates content text in a StringBuilder through chainable calls that each return the writer.
/// Every formatted value goes through one CultureInfo created in the constructor, so output does
/// not follow the thread's culture. Key/value and matrix writes first insert a line break only when
/// the buffer does not already end in whitespace, and Bezier writes may start with a move-to.
/// OpenScope and CloseScope push a name onto scopes and write it, EndScope writes the name on top
/// of that stack, and Complete passes the finished writer to spr4227.
/// </summary>
internal class PdfContentWriter2 {
    private System.Text.StringBuilder builder;
    private System.Collections.Generic.Stack<string> scopes;
    private System.Globalization.CultureInfo culture;
    public PdfContentWriter2(System.Text.StringBuilder builder) {
        this.culture=new System.Globalization.CultureInfo(LanvoDex.Actions.PdfNamedAction.b("", "spr6284_b0"));
        this.builder=builder;
        this.scopes=new System.Collections.Generic.Stack<string>();
    }
    /// <summary>
    /// Copies text into a new buffer, and every later write appends after it.
    /// </summary>
    public PdfContentWriter2(string text):this(new System.Text.StringBuilder(text)) {
    }
    public PdfContentWriter2():this(new System.Text.StringBuilder()) {
    }
    public PdfContentWriter2 Write(string text) {
        this.builder.Append(text);
        return this;
    }
    public PdfContentWriter2 WriteFormat(string format,params object[] args) {
        // Arguments are formatted with culture, so numbers in all the format-based writers below
        // share its separators.
        this.builder.AppendFormat(this.culture,format,args);
        return this;
    }
    public PdfContentWriter2 WriteNumber(float value) {
        this.builder.Append(value.ToString(this.culture));
        return this;
    }
    public PdfContentWriter2 EscapeText(string text) {
        // Four replacements run in this order, each only if its trigger string is present. Each
        // one sees the text left by the one before, so reordering them can change the output. Null
        // text throws at Contains.
        if(text.Contains(LanvoDex.Actions.PdfNamedAction.b("", "spr6284_b1"))) {
            text=text.Replace(LanvoDex.Actions.PdfNamedAction.b("", "spr6284_b2"),LanvoDex.Actions.PdfNamedAction.b("", "spr6284_b3"));
        }
        if(text.Contains(LanvoDex.Actions.PdfNamedAction.b("", "spr6284_b4"))) {
            text=text.Replace(LanvoDex.Actions.PdfNamedAction.b("", "spr6284_b5"),LanvoDex.Actions.PdfNamedAction.b("", "spr6284_b6"));
        }
        if(text.Contains(LanvoDex.Actions.PdfNamedAction.b("", "spr6284_b7"))) {
            text=text.Replace(LanvoDex.Actions.PdfNamedAction.b("", "spr6284_b8"),LanvoDex.Actions.PdfNamedAction.b("", "spr6284_b9"));
        }
        if(text.Contains(LanvoDex.Actions.PdfNamedAction.b("", "spr6284_b24"))) {
            text=text.Replace(LanvoDex.Actions.PdfNamedAction.b("", "spr6284_b25"),LanvoDex.Actions.PdfNamedAction.b("", "spr6284_b26"));
        }
        this.Write(text);
        return this;
    }
    public PdfContentWriter2 WriteSpace() {
        this.Write(LanvoDex.Actions.PdfNamedAction.b("", "spr6284_b10"));
        return this;
    }
    public PdfContentWriter2 WriteRepeated(int count) {
        // A count of zero or less writes nothing.
        for(int i=0; i<count; i++) {
            this.Write(LanvoDex.Actions.PdfNamedAction.b("", "spr6284_b11"));
        }
        return this;
    }
    public PdfContentWriter2 WriteLineBreak() {
        this.Write(LanvoDex.Actions.PdfNamedAction.b("", "spr6284_b12"));
        return this;
    }
    public PdfContentWriter2 WriteFlag(bool onlyIfNeeded) {
        // With onlyIfNeeded true, a break is skipped after trailing whitespace, but an empty
        // buffer still gets one because EndsWithWhiteSpace is false at length zero. With false,
        // the break is always written.
        if(onlyIfNeeded) {
            if(!this.EndsWithWhiteSpace) {
                this.WriteLineBreak();
            }
        }
        else {
            this.WriteLineBreak();
        }
        return this;
    }
    private bool EndsWithWhiteSpace {
        get {
            if(this.builder.Length==0) {
                return false;
            }
            return char.IsWhiteSpace(this.builder[this.builder.Length-1]);
        }
    }
    public string Text {
        get {
            return this.builder.ToString();
        }
    }
    public PdfContentWriter2 WriteKeyValue(string key,float value) {
        this.WriteFlag(true);
        this.WriteFormat(LanvoDex.Actions.PdfNamedAction.b("", "spr6284_b13"),new object[] {key,value});
        return this;
    }
    public PdfContentWriter2 WriteMatrix(TransformMatrix matrix) {
        this.WriteFlag(true);
        // The six matrix values go to the format in order, alho through alht.
        this.WriteFormat(LanvoDex.Actions.PdfNamedAction.b("", "spr6284_b14"),new object[] {matrix.alho(),matrix.alhp(),matrix.alhq(),matrix.alhr(),matrix.alhs(),matrix.alht()});
        return this;
    }
    public PdfContentWriter2 WriteColor(ColorValue color) {
        // Each channel passes through NumberFormatter3.atgf first. Unlike the key/value and matrix
        // writers, this one makes no line-break check.
        this.WriteFormat(LanvoDex.Actions.PdfNamedAction.b("", "spr6284_b15"),new object[] {NumberFormatter3.atgf(color.abhi()),NumberFormatter3.atgf(color.abhj()),NumberFormatter3.atgf(color.abhk())});
        return this;
    }
    public PdfContentWriter2 WriteEndMarker() {
        this.Write(LanvoDex.Actions.PdfNamedAction.b("", "spr6284_b16"));
        return this;
    }
    public PdfContentWriter2 EndScope() {
        this.WriteScopeEnd();
        return this;
    }
    private void PushScope(string name) {
        this.scopes.Push(name);
        this.WriteFormat(LanvoDex.Actions.PdfNamedAction.b("", "spr6284_b17"),new object[] {name});
    }
    private void WriteScopeEnd() {
        // Peek throws InvalidOperationException on an empty stack, so OpenScope or CloseScope must
        // have run first.
        string name=this.scopes.Peek();
        this.WriteFormat(LanvoDex.Actions.PdfNamedAction.b("", "spr6284_b18"),new object[] {name});
    }
    public PdfContentWriter2 OpenScope() {
        this.PushScope(LanvoDex.Actions.PdfNamedAction.b("", "spr6284_b19"));
        return this;
    }
    public PdfContentWriter2 CloseScope() {
        this.PushScope(LanvoDex.Actions.PdfNamedAction.b("", "spr6284_b20"));
        return this;
    }
    public spr4227 Complete() {
        // Returns what agwt yields on a new spr4227 wrapping this writer, not the writer itself.
        return new spr4227(this).agwt();
    }
    public PdfContentWriter2 WriteMoveTo(System.Drawing.PointF point) {
        this.WriteFormat(LanvoDex.Actions.PdfNamedAction.b("", "spr6284_b21"),new object[] {point.X,point.Y});
        return this;
    }
    public PdfContentWriter2 WriteLineTo(System.Drawing.PointF point) {
        this.WriteFormat(LanvoDex.Actions.PdfNamedAction.b("", "spr6284_b22"),new object[] {point.X,point.Y});
        return this;
    }
    public PdfContentWriter2 WriteBezier(System.Drawing.PointF start,System.Drawing.PointF control1,System.Drawing.PointF control2,System.Drawing.PointF end,bool continuePath) {
        // With continuePath true, start is not written at all, and only the two control points and
        // end follow.
        if(!continuePath) {
            this.WriteMoveTo(start);
        }
        this.WriteFormat(LanvoDex.Actions.PdfNamedAction.b("", "spr6284_b23"),new object[] {control1.X,control1.Y,control2.X,control2.Y,end.X,end.Y});
        return this;
    }
    public override string ToString() {
        return this.Text;
    }
}
