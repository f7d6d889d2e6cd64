internal partial class ChartTextElement
    : ChartElement, IChartPart, IWriter, IPlaceable, IRenderable
{
    /// <summary>
    /// Title, Label, FontStyle, Text, Font and Brush all forward to the element stored by Attach,
    /// so none of them give a useful result until Attach has run.
    /// </summary>
    public override string Title()
    {
        return this.context.Title();
    }
    public override string Label()
    {
        return this.context.Label();
    }
    public override LanvoDex.General.Paper.Font.Common.FontStyle FontStyle()
    {
        return this.context.FontStyle();
    }
    public override string Text()
    {
        return this.context.Text();
    }
    public override ChartFont Font()
    {
        return this.context.Font();
    }
    public override ChartBrush Brush()
    {
        return this.context.Brush();
    }

    public ChartOwner Source()
    {
        return this.owner;
    }
    internal ChartSink Writer()
    {
        return this.sink;
    }

    public virtual ChartContext Context()
    {
        return this.EnsureContext();
    }

    /// <summary>
    /// The base lookup runs only for keys the owner contains; any other key yields null, so callers
    /// must handle a null result.
    /// </summary>
    public override ChartLookupResult Find(ChartKey key)
    {
        if (this.Source().Contains(key))
        {
            return base.Find(key);
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// The element and the ready flag are set together, so both always describe the same attached
    /// element.
    /// </summary>
    protected void Attach(ChartElement element)
    {
        this.context = element;
        this.contextReady = true;
    }

    /// <summary>
    /// Commit is bracketed by Begin and End; the finally block makes End run even when Begin or
    /// Commit throws.
    /// </summary>
    public void Flush(object sender)
    {
        try
        {
            this.sink.Begin();
            this.sink.Commit();
        }
        finally
        {
            this.sink.End();
        }
    }
    public void Write(object sender, ChartTextArgs args)
    {
        try
        {
            this.sink.Begin();
            // The key is turned into text by ToText before it reaches the sink, so the sink only
            // ever receives strings, which may be null.
            this.sink.Write(this.ToText(args.Key));
        }
        finally
        {
            this.sink.End();
        }
    }

    public void Append(object sender, ChartTextArgs args)
    {
        try
        {
            this.sink.Begin();
            this.sink.Append(this.ToText(args.Key));
        }
        finally
        {
            this.sink.End();
        }
    }

    /// <summary>
    /// Calls made through the IWriter interface go to Append, not to the public Write method, so
    /// those callers append text to the sink.
    /// </summary>
    void IWriter.Write(object sender, ChartTextArgs args)
    {
        this.Append(sender, args);
    }

    /// <summary>
    /// Symbol keys are resolved through the brush by their symbol read as a char, and give null
    /// unless the result is a text key. Any other key gives its own value if it is a text key,
    /// otherwise the value of ChartTextKey.Empty.
    /// </summary>
    internal string ToText(ChartKey key)
    {
        ChartSymbolKey symbolKey;
        if ((symbolKey = key as ChartSymbolKey) != null)
        {
            var resolved = this.Brush().Resolve((char)symbolKey.Symbol());
            return resolved as ChartTextKey != null
                ? ((ChartTextKey)resolved).Value()
                : null;
        }
        else
        {
            ChartTextKey textKey;
            return (textKey = key as ChartTextKey) != null
                    ? textKey.Value()
                    : ChartTextKey.Empty.Value();
        }
    }
}
