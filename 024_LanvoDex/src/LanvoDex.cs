#if LANVODEX_024_UNNAMED_DECLS // ActionName: a table of predefined PDF names (hidden strings) on a name base PdfNameBase held nowhere; no compiled file names the class (the compiled ActionName members are string fields and properties of other classes)
internal class ActionName : PdfNameBase {
    public static ActionName PredefinedAction01 = new ActionName(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜥᜡᜣᜥ", 17));
    public static ActionName PredefinedAction02 = new ActionName(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜥᜡᜣᜦ", 17));
    public static ActionName PredefinedAction03 = new ActionName(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜡᜨᜩᜧ", 17));
    public static ActionName PredefinedAction04 = new ActionName(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜡ", 17));
    public static ActionName PredefinedAction05 = new ActionName(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜡᜨᜧ", 17));
    public static ActionName PredefinedAction06 = new ActionName(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜮ", 17));
    public static ActionName PredefinedAction07 = new ActionName(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜮᜪᜦᜡᜪᜦ", 17));
    public static ActionName PredefinedAction08 = new ActionName(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜮᜢᜦᜡᜥᜦ", 17));
    public static ActionName PredefinedAction09 = new ActionName(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜩᜪ", 17));
    public static ActionName PredefinedAction10 = new ActionName(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜩᜮᜢᜦ", 17));
    public static ActionName PredefinedAction11 = new ActionName(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜡᜤᜨᜣ", 17));
    public static ActionName PredefinedAction12 = new ActionName(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜡᜤᜨᜣᜭᜨᜮᜩᜥᜦᜡ", 17));
    public static ActionName PredefinedAction13 = new ActionName(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜡᜤᜨᜣᜮᜦᜤᜩᜨᜥ", 17));
    public static ActionName PredefinedAction14 = new ActionName(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜦᜬᜦᜪᜮᜫᜧᜨᜥ", 17));
    public static ActionName PredefinedAction15 = new ActionName(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜧᜫ", 17));
    public static ActionName PredefinedAction16 = new ActionName(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜥᜤᜨ", 17));
    public static ActionName PredefinedAction17 = new ActionName(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜨᜧᜦᜢ", 17));
    public static ActionName PredefinedAction18 = new ActionName(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜥᜡᜧᜣ", 17));
    public static ActionName PredefinedAction19 = new ActionName(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜡᜨᜮᜪᜡᜧᜣᜫ", 17));
    public static ActionName PredefinedAction20 = new ActionName(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜡᜨᜮᜧᜮᜪ", 17));
    public static ActionName PredefinedAction21 = new ActionName(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜡᜨᜮᜪᜡᜪᜤᜨᜥ", 17));
    public static ActionName PredefinedAction22 = new ActionName(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜡᜨᜮᜧᜥᜪᜫᜪᜡ", 17));
    public static ActionName PredefinedAction23 = new ActionName(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜧᜨᜥᜢᜨᜣ", 17));
    public static ActionName PredefinedAction24 = new ActionName(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜧᜨᜡᜦᜮᜮ", 17));
    public static ActionName PredefinedAction25 = new ActionName(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜥᜨᜪᜪ", 17));
    public static ActionName PredefinedAction26 = new ActionName(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜧᜨᜤᜥᜮᜪᜡᜪᜤᜨᜥᜉᜧᜨᜤᜣᜦᜥᜤᜨᜣ", 17));
    public static ActionName PredefinedAction27 = new ActionName(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜮᜦᜳᜪᜮᜩᜨᜢᜡᜧ", 17));
    public static ActionName PredefinedAction28 = new ActionName(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜳᜢᜠᜭᜢᜣᜩᜨᜥᜦᜮ", 17));
    public static ActionName PredefinedAction29 = new ActionName(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜳᜢᜠᜭᜢᜣᜮᜡᜤᜨᜣ", 17));
    public static ActionName PredefinedAction30 = new ActionName(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜡᜨᜮᜪᜡᜣ", 17));
    public static int LevelOne = 1;
    public static int LevelTwo = 2;
    public static int LevelThree = 3;
    public static int AltLevelOne = 1;
    public static int AltLevelTwo = 2;
    public static bool IsEnabled = false;
    public static int Offset = 0;
    public static int Step = 1;
    public static int Limit = 16;
    public static int Start = 0;
    public static bool IsDefault = false;
    public static ActionName PredefinedAction31 = new ActionName(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜅ", 17));
    public static ActionName PredefinedAction32 = new ActionName(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜉ", 17));
    public static ActionName PredefinedAction33 = new ActionName(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜋ", 17));
    public static ActionName PredefinedAction34 = new ActionName(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜍ", 17));
    public static ActionName PredefinedAction35 = new ActionName(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜌᜡᜨᜮᜮᜦᜡᜪᜦ", 17));
    public static ActionName PredefinedAction36 = new ActionName(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜊᜮᜦᜤᜨᜣᜦᜥᜤᜪᜦ", 17));
    public string Name = "";


    public ActionName(string name) : base(name)
    {
    }
}
#endif
internal class RangeMeasureConverter : IMeasureConverter
{
    private double[] xValues = null;
    private double[] yValues = null;
    private double firstValue = 0;
    private double secondValue = 0;


    public RangeMeasureConverter(double[] xValues, double[] yValues, double firstValue, double secondValue)
    {
        if (xValues != null)
        {
            this.xValues = (double[])xValues.Clone();
        }
        if (yValues != null)
        {
            this.yValues = (double[])yValues.Clone();
        }
        this.firstValue = firstValue;
        this.secondValue = secondValue;
    }
    public double[] XValues
    {
        get {
            return xValues;
        }
    }
    public double[] YValues
    {
        get {
            return yValues;
        }
    }
    public double FirstValue
    {
        get {
            return firstValue;
        }
    }
    public double SecondValue
    {
        get {
            return secondValue;
        }
    }
    public bool IsValid(double value)
    {
        for (int index = 0; index < xValues.Length; index += 2)
        {
            int first = index;
            int second = index + 1;
            if ((value >= xValues[first] - AppConfig.GetInstance().GetTolerance() && value <= xValues[second] + AppConfig.GetInstance().GetTolerance())
                || (value <= xValues[first] + AppConfig.GetInstance().GetTolerance() && value >= xValues[second] - AppConfig.GetInstance().GetTolerance()))
            {
                return true;
            }
        }
        for (int index = 0; index < yValues.Length; index += 2)
        {
            int first = index;
            int second = index + 1;
            if ((value >= yValues[first] - AppConfig.GetInstance().GetTolerance() && value <= yValues[second] + AppConfig.GetInstance().GetTolerance())
                || (value <= yValues[first] + AppConfig.GetInstance().GetTolerance() && value >= yValues[second] - AppConfig.GetInstance().GetTolerance()))
            {
                return true;
            }
        }
        return false;
    }
    public double Scale(double value)
    {
        return value;
    }
}
internal class ArrayItemCollection : System.Collections.CollectionBase
{
    public ArrayItemCollection()
    {
    }
    public ArrayItem this[int index]
    {
        get {
            return (ArrayItem)List[index];
        }
        set {
            List[index] = value;
        }
    }
    public void AddItem(ArrayItem item)
    {
        List.Add(item);
    }
}
// PostScript array parser on 024 PostScriptParser (out, LanvoDex.Front.props); named by nothing
#if LANVODEX_024_PS_ARRAY_PARSER
internal class ArrayParser : PostScriptParser, IOperandStackOwner
{
    private ArrayItem currentItem = null;
    private System.Collections.ArrayList processedTokens = null;
    private System.Collections.Stack operandStack = null;


    public ArrayParser(ParserContext context, PostScriptParser parent)
        : base(context, parent)
    {
        endKeywords = new byte[][] {System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜪᜭᜨᜪᜂᜥᜨᜡᜥ", 5)) };
        keywords = new byte[][] {System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜨ", 5)), System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜫᜩᜳᜣ", 5)), System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜨᜩ᜴ᜨᜪᜪ", 5)), System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜧᜨᜡᜪᜪ", 5)), System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜡᜪᜪᜥ", 5)), System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜪᜦᜤᜥ", 5)), System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜥᜨᜪ", 5)) };
        RegisterHandlers(new ITokenReader[] {new NumberTokenReader(this, context.GetReader()), new NameTokenReader(this, context.GetReader()), new BinaryTokenReader(context, this) });
    }
    public System.Collections.Stack OperandStack
    {
        get {
            return operandStack;
        }
        set {
            operandStack = value;
        }
    }
    System.Collections.Stack IOperandStackOwner.GetOperandStack()
    {
        return this.OperandStack;
    }
    public ArrayItem CurrentItem
    {
        get {
            return currentItem;
        }
        set {
            currentItem = value;
        }
    }
    public override void Reset()
    {
        operandStack = new System.Collections.Stack();
        currentItem = new ArrayItem();
        processedTokens = new System.Collections.ArrayList();
        base.Reset();
    }
    protected override byte[] ReadToken(int index, out int length)
    {
        byte[] token = base.ReadToken(index, out length);
        if (token == null)
        {
            return token;
        }
        if (ByteArrayHelper.AreEqual(token, System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜩᜳᜣᜨᜫᜪᜨᜥ", 9))))
        {
            currentItem.SetItemType(LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects.ArrayItemTypeEnum.PSProcedureItem);
        }
        else if (ByteArrayHelper.AreEqual(token, System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜣᜦᜩᜨᜡᜩᜪᜨᜪᜦᜧᜤᜨ", 9))))
        {
            currentItem.SetItemType(LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects.ArrayItemTypeEnum.PSProcedureItem);
        }
        else if (ByteArrayHelper.AreEqual(token, System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜩᜳᜣᜨᜫᜪᜨᜥ", 9))))
        {
            currentItem.SetItemType(LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects.ArrayItemTypeEnum.PSProcedureItem);
        }
        else if (ByteArrayHelper.AreEqual(token, System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecodeString("ᜟᜣᜦᜩᜨᜡᜩᜪᜨᜪᜦᜧᜤᜨ", 9))))
        {
            currentItem.SetItemType(LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects.ArrayItemTypeEnum.PSProcedureItem);
        }
        else
        {
            currentItem.SetItemType(LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects.ArrayItemTypeEnum.EncodingItem);
        }
        return token;
    }
    protected override void ProcessToken(int index)
    {
        processedTokens.Add(tokens[index]);
        base.ProcessToken(index);
    }
    public override void HandleToken(object token)
    {
        NumberTokenReader numberReader = token as NumberTokenReader;
        BinaryTokenReader binaryReader = null;
        NameTokenReader nameReader = null;
        if (numberReader != null)
        {
            currentItem.Add((int)numberReader.Value());
            OperandStack.Push(numberReader.Value());
        }
        else if ((binaryReader = token as BinaryTokenReader) != null)
        {
            currentItem.Add(binaryReader.GetData());
        }
        else if ((nameReader = token as NameTokenReader) != null)
        {
            currentItem.Add(System.Text.Encoding.ASCII.GetBytes(nameReader.GetText()));
        }
        base.HandleToken(token);
    }
}
#endif
internal class ParseException3 : CmapException
{
    public ParseException3()
    {
    }
    public ParseException3(string message) : base(message)
    {
    }
    public ParseException3(string message, System.Exception innerException)
        : base(message, innerException)
    {
    }
    public ParseException3(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
    {
    }
}
internal class SyntaxException : ParseException3
{
    public SyntaxException()
    {
    }
    public SyntaxException(string message) : base(message)
    {
    }
    public SyntaxException(string message, System.Exception innerException)
        : base(message, innerException)
    {
    }
    public SyntaxException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
    {
    }
}
// A cmap format 6 (trimmed table) subtable on a subtable base (ctor(platformId, encodingId), ReadData, GetGlyphIndex) no file holds
// (TableBase is aliased to FontTable, the sfnt table); constructed by no file (024 Project.cs CodeTableBase is its copy; 024 FileRecord's
// GlyphMap(context, font) is another sense, under #if): out with 024 ByteTable.cs (LanvoDex.Front.props).
#if LANVODEX_024_CMAP_FORMAT6_COPY
internal class GlyphMap : TableBase
{
    private ushort firstCode = 0;
    private ushort entryCount = 0;
    private ushort[] glyphIds = null;


    public GlyphMap()
        : base(3, 1)
    {
    }
    public GlyphMap(ushort platformId, ushort encodingId)
        : base(platformId, encodingId)
    {
    }
    internal override void ReadData(FontDataReader reader)
    {
        reader.ReadUInt16();
        reader.ReadUInt16();
        firstCode = reader.ReadUInt16();
        entryCount = reader.ReadUInt16();
        glyphIds = new ushort[entryCount];
        for (int index = 0; index < entryCount; index++)
        {
            glyphIds[index] = reader.ReadUInt16();
        }
        base.ReadData(reader);
    }
    public override int GetGlyphIndex(char character)
    {
        if (character < firstCode)
        {
            return 0;
        }
        if (character < firstCode + entryCount)
        {
            return glyphIds[character - firstCode];
        }
        return 0;
    }
}
#endif
internal class FontFormatException : CmapFormatException
{
    public FontFormatException()
    {
    }
    public FontFormatException(string message) : base(message)
    {
    }
    public FontFormatException(string message, System.Exception innerException)
        : base(message, innerException)
    {
    }
    public FontFormatException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
    {
    }
}
