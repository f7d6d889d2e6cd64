/// <summary>
/// Accumulates text in a StringBuilder through chained methods that each append to it and return
/// the same writer. WriteFormat and WriteNumber format through the CultureInfo built in the
/// constructor, not the thread's culture. The methods that write operands call WriteBlock(true)
/// first, which adds a separator only when the text so far does not already end in whitespace.
/// WriteOperator and WriteLine push an entry onto a stack and write it, and PopState writes the top
/// entry again. TextBlockBuilder wraps a writer: BeginText writes the opening string, the Append
/// methods write through the same writer, and End writes the closing string and returns the writer.
/// </summary>
internal class ContentStreamWriter3
{
    /// <summary>
    /// All output lands here and GetText and ToString read it back; when a StringBuilder is passed
    /// in, writes go straight into the caller's instance.
    /// </summary>
    private global::System.Text.StringBuilder builder;
    /// <summary>
    /// Filled by PushState and read by WriteCurrentState through Peek; no shown method removes
    /// entries.
    /// </summary>
    private global::System.Collections.Generic.Stack<string> stateStack;
    private global::System.Globalization.CultureInfo culture;
    public ContentStreamWriter3(global::System.Text.StringBuilder target)
    {
        int key = 10;
        // The culture name comes from PdfNamedAction.b with key 10; the CultureInfo constructor
        // throws CultureNotFoundException if that name is not a known culture.
        culture = new global::System.Globalization.CultureInfo(global::LanvoDex.Actions.PdfNamedAction.b("", key));
        builder = target;
        stateStack = new global::System.Collections.Generic.Stack<string>();
        return;
    }
    
    /// <summary>
    /// The given text seeds a new builder, so later writes are appended after it.
    /// </summary>
    public ContentStreamWriter3(string text)
        : this(new global::System.Text.StringBuilder(text))
    {
        return;
    }
    
    public ContentStreamWriter3()
        : this(new global::System.Text.StringBuilder())
    {
        return;
    }
    
    public ContentStreamWriter3 Write(string text)
    {
        builder.Append(text);
        return this;
    }
    
    public ContentStreamWriter3 WriteFormat(string format, params object[] args)
    {
        // Floats and other formattable arguments are rendered with the stored culture; a
        // placeholder index beyond args throws FormatException.
        builder.AppendFormat(culture, format, args);
        return this;
    }
    
    public ContentStreamWriter3 WriteNumber(float value)
    {
        // The decimal separator comes from the stored culture, so a value such as 1.5f is written
        // the same way whatever the thread culture is.
        builder.Append(value.ToString(culture));
        return this;
    }
    
    public ContentStreamWriter3 WriteEscaped(string text)
    {
        int key = 8;
        Write(text.Replace(global::LanvoDex.Actions.PdfNamedAction.b("", key), global::LanvoDex.Actions.PdfNamedAction.b("", key)));
        return this;
    }
    
    public ContentStreamWriter3 WriteNewLine()
    {
        int key = 6;
        Write(global::LanvoDex.Actions.PdfNamedAction.b("", key));
        return this;
    }
    
    public ContentStreamWriter3 WriteIndent(int count)
    {
        // A count of zero or less writes nothing.
        for (int i = 0; i < count; i++)
        {
            int key = 7;
            Write(global::LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        return this;
    }
    
    public ContentStreamWriter3 WriteSeparator()
    {
        int key = 15;
        Write(global::LanvoDex.Actions.PdfNamedAction.b("", key));
        return this;
    }
    
    public ContentStreamWriter3 WriteBlock(bool onlyIfNeeded)
    {
        // When false, the separator is always written; when true, it is written only if
        // EndsWithWhiteSpace is false. For an empty builder EndsWithWhiteSpace is false, so even
        // WriteBlock(true) writes the separator.
        if (!onlyIfNeeded)
        {
            WriteSeparator();
        }
        else
        {
            if (!EndsWithWhiteSpace)
            {
                WriteSeparator();
            }
        }
        return this;
    }
    
    private bool EndsWithWhiteSpace { get {
        // Without this check, reading builder[-1] would throw on an empty builder.
        if (builder.Length == 0)
        {
            return false;
        }
        return char.IsWhiteSpace(builder[builder.Length - 1]);
    } }
    
    public string GetText()
    {
        return builder.ToString();
    }
    
    public ContentStreamWriter3 WriteFormattedFloat(string name, float value)
    {
        int key = 7;
        // This keeps the formatted operands from running into the previous token when that token
        // does not end in whitespace.
        WriteBlock(true);
        WriteFormat(global::LanvoDex.Actions.PdfNamedAction.b("", key), new object[]{name, value});
        return this;
    }
    
    public ContentStreamWriter3 WriteMatrix(TransformMatrix matrix)
    {
        int key = 6;
        WriteBlock(true);
        // The six matrix fields are passed in this fixed order, so the format string's
        // placeholders 0 to 5 map to them positionally.
        WriteFormat(global::LanvoDex.Actions.PdfNamedAction.b("", key), new object[]{matrix.akph, matrix.akpi, matrix.akpj, matrix.akpk, matrix.akpl, matrix.akpm});
        return this;
    }
    
    public ContentStreamWriter3 WriteTriple(ColorValue color)
    {
        int key = 19;
        // Each colour component goes through NumberFormat2.asnv before formatting; unlike
        // WriteMatrix, no separator is added first.
        WriteFormat(global::LanvoDex.Actions.PdfNamedAction.b("", key), new object[]{NumberFormat2.asnv(color.aapl), NumberFormat2.asnv(color.aapm), NumberFormat2.asnv(color.aapn)});
        return this;
    }
    
    public ContentStreamWriter3 WriteSpace()
    {
        int key = 8;
        Write(global::LanvoDex.Actions.PdfNamedAction.b("", key));
        return this;
    }
    
    public ContentStreamWriter3 PopState()
    {
        // This writes the top entry again through Peek; on an empty stack Peek throws
        // InvalidOperationException, so WriteOperator or WriteLine must have been called first.
        WriteCurrentState();
        return this;
    }
    
    private void PushState(string state)
    {
        int key = 19;
        // The entry is pushed before it is written, so a later PopState sees it as the top.
        stateStack.Push(state);
        WriteFormat(global::LanvoDex.Actions.PdfNamedAction.b("", key), new object[]{state});
        return;
    }
    
    private void WriteCurrentState()
    {
        int key = 9;
        string state = stateStack.Peek();
        WriteFormat(global::LanvoDex.Actions.PdfNamedAction.b("", key), new object[]{state});
        return;
    }
    
    public ContentStreamWriter3 WriteOperator()
    {
        int key = 15;
        PushState(global::LanvoDex.Actions.PdfNamedAction.b("", key));
        return this;
    }
    
    public ContentStreamWriter3 WriteLine()
    {
        int key = 18;
        PushState(global::LanvoDex.Actions.PdfNamedAction.b("", key));
        return this;
    }
    
    public TextBlockBuilder BeginText()
    {
        // The returned builder has already written its opening string; call End to write the
        // closing string and get this writer back.
        return new TextBlockBuilder(this).Begin();
    }
    
    public ContentStreamWriter3 WritePoint(global::System.Drawing.PointF point)
    {
        int key = 15;
        WriteFormat(global::LanvoDex.Actions.PdfNamedAction.b("", key), new object[]{point.X, point.Y});
        return this;
    }
    
    public ContentStreamWriter3 WriteMoveTo(global::System.Drawing.PointF point)
    {
        int key = 17;
        WriteFormat(global::LanvoDex.Actions.PdfNamedAction.b("", key), new object[]{point.X, point.Y});
        return this;
    }
    
    public ContentStreamWriter3 WriteCurve(global::System.Drawing.PointF start, global::System.Drawing.PointF control1, global::System.Drawing.PointF control2, global::System.Drawing.PointF end, bool continuePath)
    {
        int key = 9;
        // When continuePath is false, the start point is written first with WritePoint; when it is
        // true, the start argument is ignored and the six curve values follow the existing output
        // directly.
        if (!continuePath)
        {
            WritePoint(start);
        }
        WriteFormat(global::LanvoDex.Actions.PdfNamedAction.b("", key), new object[]{control1.X, control1.Y, control2.X, control2.Y, end.X, end.Y});
        return this;
    }
    
    public override string ToString()
    {
        return GetText();
    }
}

internal class TextBlockBuilder
{
    /// <summary>
    /// Every Append method writes into this writer, so text from the block and from direct writer
    /// calls ends up interleaved in one builder.
    /// </summary>
    private ContentStreamWriter3 writer;
    public TextBlockBuilder(ContentStreamWriter3 target)
    {
        writer = target;
        return;
    }
    
    public TextBlockBuilder Append(string text)
    {
        writer.Write(text);
        return this;
    }
    
    public TextBlockBuilder AppendFormat(string format, params object[] args)
    {
        writer.WriteFormat(format, args);
        return this;
    }
    
    public TextBlockBuilder Begin()
    {
        int key = 19;
        // As with the writer's operand methods, the opening string is separated from the previous
        // text only when that text does not already end in whitespace.
        writer.WriteBlock(true);
        Append(global::LanvoDex.Actions.PdfNamedAction.b("", key));
        return this;
    }
    
    public ContentStreamWriter3 End()
    {
        int key = 12;
        Append(global::LanvoDex.Actions.PdfNamedAction.b("", key));
        // The writer is returned rather than this builder, so chaining continues on the content
        // stream after the block closes.
        return writer;
    }
    
    public TextBlockBuilder AppendTriple(ColorValue color)
    {
        int key = 5;
        // The same string, from key 5, is written on both sides of the colour triple.
        writer.Write(global::LanvoDex.Actions.PdfNamedAction.b("", key)).WriteTriple(color).Write(global::LanvoDex.Actions.PdfNamedAction.b("", key));
        return this;
    }
    
    public TextBlockBuilder AppendTripleSpaced(ColorValue color)
    {
        int key = 10;
        writer.Write(global::LanvoDex.Actions.PdfNamedAction.b("", key)).WriteTriple(color).Write(global::LanvoDex.Actions.PdfNamedAction.b("", key));
        return this;
    }
    
    public TextBlockBuilder AppendTokens(string text)
    {
        int key = 19;
        writer.Write(global::LanvoDex.Actions.PdfNamedAction.b("", key)).Write(global::LanvoDex.Actions.PdfNamedAction.b("", key)).Write(global::LanvoDex.Actions.PdfNamedAction.b("", key));
        return this;
    }
    
    public TextBlockBuilder AppendNumber(float value)
    {
        int key = 8;
        // The number is formatted with the writer's culture and enclosed by the same string, from
        // key 8, on each side.
        writer.Write(global::LanvoDex.Actions.PdfNamedAction.b("", key)).WriteNumber(value).Write(global::LanvoDex.Actions.PdfNamedAction.b("", key));
        return this;
    }
    
    public TextBlockBuilder AppendWrapped(string text)
    {
        int key = 5;
        writer.Write(global::LanvoDex.Actions.PdfNamedAction.b("", key)).Write(text).Write(global::LanvoDex.Actions.PdfNamedAction.b("", key));
        return this;
    }
    
    public TextBlockBuilder AppendSpaced(string text)
    {
        int key = 13;
        writer.Write(global::LanvoDex.Actions.PdfNamedAction.b("", key)).Write(text).Write(global::LanvoDex.Actions.PdfNamedAction.b("", key));
        return this;
    }
    
    public TextBlockBuilder AppendBracketed(string text)
    {
        int key = 16;
        writer.Write(global::LanvoDex.Actions.PdfNamedAction.b("", key)).Write(text).Write(global::LanvoDex.Actions.PdfNamedAction.b("", key));
        return this;
    }
}
