internal class FontProgramParser : Context, StackHolder, IContainer
{
    private ContentWriter3 current;
    private System.Collections.ArrayList queuedItems;
    private System.Collections.Stack operandStack;
    public FontProgramParser(ParserContext fontFile, Context fontParser)
	    : base(fontFile, fontParser)
    {   EndMarkers = new byte[][]{System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 5))};
                StartMarkers = new byte[][]
    {
        System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 5)),
        System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 5)),
        System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 5)),
        System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 5)),
        System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 5)),
        System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 5)),
        System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 5))
    };
                SetChildren(new SegmentNode[] {new NumberRule(this, fontFile.akrq()), new TextExtractor(
    this, fontFile.akrq()), new ArrayRule(fontFile, this)});
    }
    /// <summary>
    /// Gets or sets the op stack.
    /// </summary>
    /// <value>The op stack.</value>
    public System.Collections.Stack OperandStack
	{   get { return operandStack; }
        set { operandStack = value; }
    }
    /// <summary>
    /// Gets or sets the encoding.
    /// </summary>
    /// <value>The encoding.</value>
    public ContentWriter3 Current
	{   get { return current; }
        set { current = value; }
    }
    /// <summary>
    /// Resets the parser state.
    /// </summary>
    public override void Reset()
	{
            operandStack = new System.Collections.Stack();
                    current = new ContentWriter3();
                    queuedItems = new System.Collections.ArrayList();
                    base.InitializeState();
                   }
    /// <summary>
    /// Returns the definition values of a dictionary entry
    /// </summary>
    /// <param name="fieldNameIndex">Index of the field name
    /// in the global arrayList</param>
    /// <param name="definitionLength">Length of the returned
    /// as definition</param>
    /// <returns>The definition values of a dictionary entry</returns>
    protected override byte[] ReadEncodedBytes(int fieldNameIndex, out int definitionLength)
	{   byte[] data = base.ReadSegment(fieldNameIndex, out definitionLength);
    if ((data == null))
		{   return data;
                    }
    if (ByteMatcher.amxl(data, System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 0)))
        || ByteMatcher.amxl(data, System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 0)))
        || ByteMatcher.amxl(data, System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 0)))
        || ByteMatcher.amxl(data, System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", 0))))
		{   current.rej(LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects.ArrayItemTypeEnum.PSProcedureItem);
                    }
    else
		{   current.rej(LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects.ArrayItemTypeEnum.EncodingItem);
                    }
    return data;
            }
    /// <summary>
    /// Queues the item at the given index and advances.
    /// </summary>
    protected override void QueueItem(int index)
	{   queuedItems.Add(Data[index]);
    base.Advance(index);
    }
    /// <summary>
    /// Records the value of a parsed token.
    /// </summary>
    public override void ProcessToken(object token)
	{   NumberRule number = token as NumberRule;
    ArrayRule array;
    TextExtractor text;
    if (number != null)
		{   current.rej((int)number.ahde());
        OperandStack.Push(number.ahde());
                    }
    else if ((array = token as ArrayRule) != null)
		{   current.rej((object)array.amte());
                    }
    else if ((text = token as TextExtractor) != null)
		{   current.rej((object)System.Text.Encoding.ASCII.GetBytes(text.Text));
                    }
    base.ProcessToken(token);
    }
}
