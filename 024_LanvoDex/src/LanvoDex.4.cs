using System;
using System.Collections.Generic;
using System.IO;

internal class StringHelper
{
    private StringHelper()
    {
    }

    public static bool CompareRange(string strA, int indexA, string strB, int indexB, int length)
    {
        return string.Compare(strA, indexA, strB, indexB, length) == 0;
    }

    public static bool EqualsIgnoreCase(string strA, string strB)
    {
        return string.Compare(strA, strB, true) == 0;
    }

    public static bool EqualsCulture(string strA, string strB)
    {
        return EqualsIgnoreCaseCore(strA, strB, int.MaxValue);
    }

    public static bool EqualsFull(string strA, string strB)
    {
        return EqualsIgnoreCaseCore(strA, strB, strB.Length);
    }

    private static bool EqualsIgnoreCaseCore(string strA, string strB, int maxLength)
    {
        if (object.ReferenceEquals(strA, strB))
        {
            return true;
        }
        if (strA == null || strB == null)
        {
            return false;
        }
        int lengthA = Math.Min(strA.Length, maxLength);
        int lengthB = Math.Min(strB.Length, maxLength);
        if (lengthA != lengthB)
        {
            return false;
        }
        for (int index = 0; index < lengthA; index++)
        {
            int charA = strA[index];
            int charB = strB[index];
            if ((charA | charB) > 127)
            {
                if (charA == charB)
                {
                    continue;
                }
                charA = CharUtil.ToUpperChar((char)charA);
                charB = CharUtil.ToUpperChar((char)charB);
                if (charA == charB)
                {
                    continue;
                }
                charA = CharUtil.ToLowerChar((char)charA);
                charB = CharUtil.ToLowerChar((char)charB);
                if (charA != charB)
                {
                    return false;
                }
            }
            else
            {
                if (charA >= 97 && charA <= 122)
                {
                    charA ^= 32;
                }
                if (charB >= 97 && charB <= 122)
                {
                    charB ^= 32;
                }
                if (charA != charB)
                {
                    return false;
                }
            }
        }
        return true;
    }

    public static int CompareCulture(string strA, string strB)
    {
        System.Globalization.CompareInfo compareInfo = System.Globalization.CultureInfo.CurrentCulture.CompareInfo;
        return compareInfo.Compare(strA, strB, System.Globalization.CompareOptions.StringSort);
    }

    public static string InsertAt(string source, string value, int index)
    {
        if (source == null)
        {
            throw new NullReferenceException(LanvoDex.Actions.PdfNamedAction.b("", 16));
        }
        if (value == null)
        {
            throw new NullReferenceException(LanvoDex.Actions.PdfNamedAction.b("", 16));
        }
        if (index < 0)
        {
            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 16));
        }
        if (index > source.Length)
        {
            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 16));
        }
        return source.Insert(index, value);
    }

    public static string RemoveRange(string source, int startIndex, int count)
    {
        if (source == null)
        {
            throw new NullReferenceException(LanvoDex.Actions.PdfNamedAction.b("", 18));
        }
        if (startIndex < 0)
        {
            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 18));
        }
        if (startIndex > source.Length)
        {
            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 18));
        }
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 18));
        }
        if (startIndex + count > source.Length)
        {
            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 18));
        }
        return source.Remove(startIndex, count);
    }
}

#if LANVODEX_HTML_DOM_GROUP // VisitableElement: out with the HTML DOM group (named by nothing the public front reaches)
internal class VisitableElement : NodeList
{
    public override void Apply(MessageProcessor processor)
    {
        processor.Process(this);
        base.Accept(processor);
        processor.Handle(this);
    }

    public VisitableElement()
    {
    }
}
#endif

internal class HatchBrush2 : BrushElement
{
    private ArgbColor foreBrush;
    private ArgbColor backBrush;
    private System.Drawing.Drawing2D.HatchStyle style;

    public HatchBrush2(System.Drawing.Drawing2D.HatchStyle hatchStyle, ArgbColor backColor, ArgbColor foreColor) : base(LanvoDex.General.Paper.Drawing.PsBrushType.Hatch)
    {
        Style(hatchStyle);
        BackBrush(backColor);
        ForeBrush(foreColor);
    }

    public System.Drawing.Drawing2D.HatchStyle Style()
    {
        return style;
    }

    public void Style(System.Drawing.Drawing2D.HatchStyle value)
    {
        style = value;
    }

    public ArgbColor BackBrush()
    {
        return backBrush;
    }

    public void BackBrush(ArgbColor value)
    {
        if (ArgbColor.AreEqual(value, null))
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 9));
        }
        backBrush = value;
    }

    public ArgbColor ForeBrush()
    {
        return foreBrush;
    }

    public void ForeBrush(ArgbColor value)
    {
        if (ArgbColor.AreEqual(value, null))
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
        foreBrush = value;
    }
}

// The glyph-map entry (code, glyph id, advance width, bearing) is compiled as 015 Spacing2 (the same four values in the same
// order, as properties: Left/Top/Right/Bottom); the compiled callers (CidFont, SymbolFont, FontInfo) read it in that form.
// Alias Margin2 = Spacing2 in RenamedTypes.Front.cs.
#if LANVODEX_024_MARGIN2_COPY
internal class Margin2
{
    private readonly int left;
    private readonly int top;
    private readonly int right;
    private readonly int bottom;

    public Margin2(int left, int top, int right, int bottom)
    {
        this.left = left;
        this.top = top;
        this.right = right;
        this.bottom = bottom;
    }

    public int Left()
    {
        return left;
    }

    public int Top()
    {
        return top;
    }

    public int Right()
    {
        return right;
    }

    public int Bottom()
    {
        return bottom;
    }
}
#endif

// The cmap format-4 table (segment run: glyph map, offset, platform, encoding; IsSymbol = platform 3 encoding 0) is compiled
// as 015 SegmentRun : CMapSubtable (IsSupported, GetRecords); only 024 CmapSubtable.cs (not compiled: the cmap table is
// 015 CMapSubtable) built this copy.
#if LANVODEX_024_NTHSELECTOR_COPY
internal class NthSelector : CmapSubtable
{
    private readonly int encodingId;
    private readonly int platformId;

    public NthSelector(AttributeList glyphs, int offset, int platformId, int encodingId) : base(glyphs, offset)
    {
        this.platformId = platformId;
        this.encodingId = encodingId;
    }

    public override bool IsSymbol()
    {
        if (platformId != 3)
        {
            return false;
        }
        return encodingId == 0;
    }

    protected override SerializedNode[] GetRecords()
    {
        return new SerializedNode[] { new SelectorRuleImpl(platformId, encodingId, table, tableOffset) };
    }
}
#endif

// 024 DocumentWriter : FontWriter (TrueType subset writer of the font-writer family) is made only by FontInfo.CreateWriter, which no
// compiled file calls; its base FontWriter (with GlyphWriter/LookupBase, its 024/062 twins) is held by no folder: out with that family.
#if LANVODEX_FONT_WRITER_FAMILY
internal sealed class DocumentWriter : FontWriter
{
    private readonly bool withNames;

    public DocumentWriter(FontInfo font, bool withNames) : base(font)
    {
        Initialize();
        this.withNames = withNames;
    }

    public override bool IsSerializable()
    {
        return false;
    }

    public override void WriteTo(Stream stream)
    {
        AttributeList glyphs = new AttributeList();
        for (int index = 0; index < GetUsedGlyphs().Count(); index++)
        {
            int glyph = (int)GetUsedGlyphs().GetKey(index);
            glyphs.Add(glyph, glyph);
        }
        TrueTypeFontParser parser = new TrueTypeFontParser();
        parser.SaveSubsetWithNames(GetFontInfo(), glyphs, stream, withNames);
    }

    public override System.Collections.Hashtable GetTable()
    {
        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 4));
    }

    protected override int Normalize(int value)
    {
        return value;
    }
}

#endif

internal class StreamSource2 : StreamSource
{
    private readonly string path;
    private readonly byte[] data;

    public StreamSource2(string path)
    {
        this.path = path;
    }

    public StreamSource2(byte[] data)
    {
        this.data = data;
    }

    public string Path()
    {
        return path;
    }

    public override Stream OpenStream()
    {
        if (!string.IsNullOrEmpty(Path()))
        {
            return File.OpenRead(Path());
        }
        return new MemoryStream(data);
    }

    public override long Length()
    {
        if (!IsAvailable())
        {
            return 0;
        }
        if (string.IsNullOrEmpty(Path()))
        {
            return data.Length;
        }
        FileInfo fileInfo = new FileInfo(Path());
        return (int)fileInfo.Length;
    }

    public override bool IsAvailable()
    {
        if (Path() == null && data == null)
        {
            return false;
        }
        if (File.Exists(Path()))
        {
            return true;
        }
        return data != null;
    }
}

internal class KeyValueList
{
    private List<KeyValueList.Entry> items;

    private List<KeyValueList.Entry> Items()
    {
        if (items == null)
        {
            items = new List<KeyValueList.Entry>();
        }
        return items;
    }

    public void Set(string key, string value)
    {
        int index = IndexOfPair(key, key);
        if (index == -1)
        {
            Items().Add(new KeyValueList.Entry(key, value));
            return;
        }
        Items()[index] = new KeyValueList.Entry(key, value);
    }

    private int IndexOfPair(string key, string value)
    {
        KeyValueList.PairPredicate predicate = new KeyValueList.PairPredicate();
        predicate.key = key;
        predicate.value = value;
        return Items().FindIndex(new Predicate<KeyValueList.Entry>(predicate.MatchesPair));
    }

    private int IndexOfKey(string key)
    {
        KeyValueList.KeyPredicate predicate = new KeyValueList.KeyPredicate();
        predicate.key = key;
        return Items().FindIndex(new Predicate<KeyValueList.Entry>(predicate.MatchesKey));
    }

    public string GetValue(int index)
    {
        return Items()[index].Value();
    }

    public string GetKey(int index)
    {
        return Items()[index].Key();
    }

    public int Count()
    {
        return Items().Count;
    }

    public bool ContainsKey(string key)
    {
        return IndexOfKey(key) != -1;
    }

    public bool ContainsPair(string key, string value)
    {
        return IndexOfPair(key, value) != -1;
    }

    public KeyValueList()
    {
    }

    private class Entry
    {
        private string key;
        private string value;

        public Entry(string key, string value)
        {
            this.value = value;
            this.key = key;
        }

        public string Key()
        {
            return key;
        }

        public string Value()
        {
            return value;
        }
    }

    private sealed class PairPredicate
    {
        public string key;
        public string value;

        public PairPredicate()
        {
        }

        public bool MatchesPair(KeyValueList.Entry entry)
        {
            if (entry.Value() == value)
            {
                return entry.Key() == key;
            }
            return false;
        }
    }

    private sealed class KeyPredicate
    {
        public string key;

        public KeyPredicate()
        {
        }

        public bool MatchesKey(KeyValueList.Entry entry)
        {
            return entry.Value() == key;
        }
    }
}

#if LANVODEX_HTML_DOM_GROUP // DocumentFragmentNode: out with the HTML DOM group (named by nothing the public front reaches)
internal class DocumentFragmentNode : DomNode
{
    protected internal DocumentFragmentNode(DomDocument document)
    {
        if (document == null)
        {
            throw new ArgumentException();
        }
        base.SetParentNode(document);
    }

    public override string GetNodeName()
    {
        return GetOwnerDocument().FragmentNodeName;
    }

    public override LanvoDex.General.Paper.Dom.NodeType GetNodeType()
    {
        return LanvoDex.General.Paper.Dom.NodeType.DocumentFragment;
    }

    public override DomNode CloneNode(bool deep)
    {
        DocumentFragmentNode fragment = GetOwnerDocument().CreateDocumentFragment();
        return fragment;
    }
}
#endif

#if LANVODEX_CSS_WORD_GROUP
internal class BackgroundPositionParser : ValueParser<ComputedLength>
{
    public override bool TryParse(CssTokenReader reader, out ComputedLength value)
    {
        LanvoDex.General.Paper.Css.Parser.TokenType tokenType = reader.GetTokenType();
        switch (tokenType)
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLeft:
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTop:
                value = new ComputedLength(0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Percent);
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCenter:
                value = new ComputedLength(50f, LanvoDex.General.Paper.Css.Model.CssUnitType.Percent);
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRight:
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBottom:
                value = new ComputedLength(100f, LanvoDex.General.Paper.Css.Model.CssUnitType.Percent);
                return true;
        }
        if (!new NumberParser2().TryParse(reader, out value))
        {
            return false;
        }
        return true;
    }

    public override ComputedLength Parse(CssTokenReader reader)
    {
        ComputedLength value;
        if (!TryParse(reader, out value))
        {
            throw new UrlParseException(reader);
        }
        return value;
    }

    public BackgroundPositionParser()
    {
    }
}
#endif

#if LANVODEX_024_SELECTORCONTEXT_SELECTOR_COPIES
internal class ElementSelector2 : AttributeSelector
{
    public ElementSelector2(CssTokenReader reader) : base(reader)
    {
    }

    internal override bool Matches(SelectorContext context)
    {
        if (!context.Element.GetPrefix().Equals(LanvoDex.Actions.PdfNamedAction.b("", 9)))
        {
            return false;
        }
        if (Selector.HasNamespace(context.Element, LanvoDex.Actions.PdfNamedAction.b("", 9)))
        {
            return false;
        }
        return true;
    }
}

internal class NthTypeSelector : PseudoSelectorBase
{
    public NthTypeSelector(CssTokenReader reader, IList<CssTokenReader> arguments) : base(reader, arguments)
    {
    }

    internal override bool Matches(SelectorContext context)
    {
        return MatchesNth(context.Element, PseudoSelectorBase.NthType.Type, PseudoSelectorBase.Direction.Forward);
    }
}

internal class NthAnySelector : PseudoSelectorBase
{
    public NthAnySelector(CssTokenReader reader, IList<CssTokenReader> arguments) : base(reader, arguments)
    {
    }

    internal override bool Matches(SelectorContext context)
    {
        return MatchesNth(context.Element, PseudoSelectorBase.NthType.Any, PseudoSelectorBase.Direction.Forward);
    }
}
#endif
