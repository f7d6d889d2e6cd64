using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
#if LANVODEX_015_ZLIB_COPY
using LanvoDex.General.Paper.Base.Zip;
#endif
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

#if LANVODEX_CSS_WORD_GROUP
internal class ClassSelector : PseudoClassSelector
{
    public ClassSelector(Token token, IList<Token> arguments) : base(token, arguments)
    {
    }

    internal override bool Matches(MatchContext context)
    {
        var element = context.Node();
        string language = string.Empty;
        int key = 18;
        if (AttributeSequence.HasAttribute(element, LanvoDex.Actions.PdfNamedAction.b("", key)))
        {
            language = AttributeSequence.GetAttributeValue(element, LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        else
        {
            language = context.ResolvedValue().GetPrefix();
        }
        if (language == null)
        {
            return false;
        }
        string name = GetSelectorNames()[0];
        if (language.Length < name.Length)
        {
            return false;
        }
        if (language.Length == name.Length)
        {
            return language.Equals(name, StringComparison.OrdinalIgnoreCase);
        }
        if (language.StartsWith(name, StringComparison.OrdinalIgnoreCase))
        {
            return language[name.Length] == '-';
        }
        return false;
    }
}
#endif

#if LANVODEX_CSS_WORD_GROUP
internal class QuotesValue : CssExpression
{
    internal class QuotePair
    {
        private readonly string name;
        private readonly string value;
        internal QuotePair(string name, string value)
        {
            this.name = name;
            this.value = value;
        }
        public string Name()
        {
            return name;
        }
        public string Value()
        {
            return value;
        }
    }
    private IList<QuotePair> pairs;
    private IList<Token> tokens;
    internal QuotesValue(IList<Token> tokens, IList<QuotePair> pairs) : base(tokens[0])
    {
        this.pairs = pairs;
        this.tokens = tokens;
    }
    public IList<QuotePair> Pairs()
    {
        return pairs;
    }
    protected override string BuildText()
    {
        var builder = new StringBuilder();
        int key = 16;
        foreach (var pair in this.Pairs())
        {
            builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", key), pair.Name(), pair.Value());
        }
        return builder.ToString();
    }

    public static QuotesValue CreateEmpty()
    {
        return new QuotesValue(new Token[] {
            Token.CreateEmpty()
        }, new QuotePair[] { });
    }
}
#endif

#if LANVODEX_CSS_WORD_GROUP
internal class AnimationSet : CssExpression
{
    private bool isNone;
    private bool isAll;
    private string identifier;
    private AnimationSet() : base(Token.CreateEmpty())
    {
    }
    internal AnimationSet(Token token) : base(token)
    {
        switch (token.Kind)
        {
            case TokenType.Ident:
                identifier = token.NormalizedValue;
                break;
            case TokenType.KeywordAll:
                isAll = true;
                break;
            case TokenType.KeywordNone:
                isNone = true;
                break;
            default:
                throw new UnexpectedTokenException(token);
        }
    }
    protected override string BuildText()
    {
        var builder = new StringBuilder();
        int key = 4;
        if (this.IsNone())
        {
            builder.Append(LanvoDex.Actions.PdfNamedAction.b("", key));
            return builder.ToString();
        }
        if (this.IsAll())
        {
            builder.Append(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        else
        {
            builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", key), identifier);
        }
        return builder.ToString();
    }

    internal static AnimationSet CreateNone()
    {
        var set = new AnimationSet();
        set.isNone = true;
        return set;
    }
    internal static AnimationSet CreateAll()
    {
        var set = new AnimationSet();
        set.isAll = true;
        return set;
    }
    internal static AnimationSet CreateIdentifier()
    {
        var set = new AnimationSet();
        set.isNone = false;
        set.identifier = "";
        return set;
    }
    public bool IsNone()
    {
        return isNone;
    }
    public bool IsAll()
    {
        return isAll;
    }
    public string Identifier()
    {
        return identifier;
    }
}
#endif

internal sealed class MergedCollection : StyleVisitor
{
    private readonly StyleVisitor source;
    public MergedCollection(StyleVisitor source)
    {
        this.source = source;
        foreach (CssCounter counter in source)
        {
            this.AddCounter(counter.GetName(), counter.GetValue());
        }
    }
    public void Merge()
    {
        foreach (CssCounter counter in this)
        {
            if (!source.HasCounter(counter.GetName()))
            {
                continue;
            }
            var target = source.GetCounter(counter.GetName());
            if (target.GetValue() != counter.GetValue())
            {
                target.SetValue(counter.GetValue());
            }
        }
    }
}

internal class FontDescriptor2
{
    private bool flag;
    private string label;
    private string hint;

    public bool Flag()
    {
        return flag;
    }

    internal void Flag(bool value)
    {
        flag = value;
    }

    public string Label()
    {
        return label;
    }
    internal void Label(string value)
    {
        label = value;
    }

    public string Hint()
    {
        return hint;
    }
    internal void Hint(string value)
    {
        hint = value;
    }
}

#if LANVODEX_CSS_WORD_GROUP
internal class PaddingResolver : PropertyResolverBase
{
    internal PaddingResolver(ElementStyle style) : base(style)
    {
    }

    public CssLength PaddingTop()
    {
        return this.Resolve<PaddingTopDeclaration>(PropertyType.PaddingTop, PaddingTopDeclaration.CreateDefault())
            .ilv()
            .inh();
    }

    public CssLength PaddingRight()
    {
        return this.Resolve<PaddingRightProperty>(PropertyType.PaddingRight, PaddingRightProperty.Initial())
            .ilv()
            .inh();
    }

    public CssLength PaddingBottom()
    {
        return this.Resolve<PaddingBottomProperty>(PropertyType.PaddingBottom, PaddingBottomProperty.CreateDefault())
            .ilv()
            .inh();
    }

    public CssLength PaddingLeft()
    {
        return this.Resolve<PaddingLeftProperty>(PropertyType.PaddingLeft, PaddingLeftProperty.CreateDefault())
            .ilv()
            .inh();
    }
}
#endif

#if LANVODEX_CSS_WORD_GROUP
internal class BorderResolver2 : PropertyResolverBase
{
    internal BorderResolver2(ElementStyle style) : base(style)
    {
    }

    public BorderResolver BorderLeft()
    {
        return new BorderResolver(Provider(), BorderResolver.ElementType.Left);
    }

    public BorderResolver BorderRight()
    {
        return new BorderResolver(Provider(), BorderResolver.ElementType.Right);
    }

    public BorderResolver BorderTop()
    {
        return new BorderResolver(Provider(), BorderResolver.ElementType.Top);
    }

    public BorderResolver BorderBottom()
    {
        return new BorderResolver(Provider(), BorderResolver.ElementType.Bottom);
    }

    public BorderCollapse CollapseMode()
    {
        return this.Resolve<BorderCollapseProperty>(BorderCollapseProperty.GetInitial())
            .ilv()
            .ilz();
    }

    public BorderSpacingProperty2 BorderStyle()
    {
        return this.Resolve<BorderSpacingProperty>(BorderSpacingProperty.CreateInitial())
            .ilv();
    }

    public BorderRadiusProperties BorderEdges()
    {
        return new BorderRadiusProperties(Provider());
    }

    public BorderImageProperties BorderColor()
    {
        return new BorderImageProperties(Provider());
    }
}
#endif

#if LANVODEX_CSS_WORD_GROUP
internal sealed partial class MatchContext : IDisposable
{
    private StyleResolver parent;
    private ReportDocument session;

    public MatchContext(DomElement node, StyleResolver parent, ReportDocument session)
    {
        this.parent = parent;
        this.session = session;
        this.node = node;
    }

    public DeclarationOptions ResolvedValue()
    {
        return this.Parent().rca();
    }

    public StyleResolver Parent()
    {
        return parent;
    }

    public ReportDocument Session()
    {
        return session;
    }

    public DomElement Node()
    {
        return node;
    }

    public MatchContext WithNode(DomElement element)
    {
        return new MatchContext(element, this.parent, this.session);
    }


    public void Dispose()
    {
        parent = null;
        session = null;
        node = null;
    }

    private DomElement node;
}
#endif

// ZlibCompressStream: part of the embedded zlib library copy (engines held nowhere); FlateDecode output goes through System.IO.Compression (062 DeflateOutputStream).
#if LANVODEX_015_ZLIB_COPY
internal class ZlibCompressStream : Stream, IDisposable
{
    internal ZlibStreamCore Core;
    private bool disposed;

    public ZlibCompressStream(Stream stream, CompressionMode mode) : this(stream, mode, CompressionLevel.Default, false)
    {
    }

    public ZlibCompressStream(Stream stream, CompressionMode mode, CompressionLevel level) : this(stream, mode, level, false)
    {
    }

    public ZlibCompressStream(Stream stream, CompressionMode mode, bool leaveOpen) : this(stream, mode, CompressionLevel.Default, leaveOpen)
    {
    }

    public ZlibCompressStream(Stream stream, CompressionMode mode, CompressionLevel level, bool leaveOpen)
    {
        Core = new ZlibStreamCore(stream, mode, level, ZlibStreamFlavor.ZLIB, leaveOpen);
    }

    public virtual FlushType FlushMode()
    {
        return Core.afta;
    }

    public virtual void FlushMode(FlushType value)
    {
        if (disposed)
        {
            throw new ObjectDisposedException(LanvoDex.Actions.PdfNamedAction.b("", 11));
        }
        Core.afta = value;
    }

    public int Level()
    {
        return Core.aftg;
    }

    public void Level(int value)
    {
        int key = 5;
        if (disposed)
        {
            throw new ObjectDisposedException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        if (Core.aftf != null)
        {
            throw new CssException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        if (value < 128)
        {
            throw new CssException(string.Format(LanvoDex.Actions.PdfNamedAction.b("", key), value));
        }
        Core.aftg = value;
    }

    public virtual long TotalIn()
    {
        return Core.afsy.akmg;
    }

    public virtual long TotalOut()
    {
        return Core.afsy.akmk;
    }

    #region Inherited properties
    public override bool CanRead
    {
        get
        {
            if (disposed)
            {
                throw new ObjectDisposedException(LanvoDex.Actions.PdfNamedAction.b("", 6));
            }
            return Core.afti.CanRead;
        }
    }

    public override bool CanSeek
    {
        get { return false; }
    }

    public override bool CanWrite
    {
        get
        {
            if (disposed)
            {
                throw new ObjectDisposedException(LanvoDex.Actions.PdfNamedAction.b("", 14));
            }
            return Core.afti.CanWrite;
        }
    }

    public override long Length
    {
        get { throw new NotSupportedException(); }
    }

    public override long Position
    {
        get
        {
            switch (Core.afsz)
            {
                case ZlibStreamCore.StreamMode.Writer:
                    return Core.afsy.akmk;
                case ZlibStreamCore.StreamMode.Reader:
                    return Core.afsy.akmg;
            }
            return 0L;
        }
        set { throw new NotSupportedException(); }
    }
    #endregion

    public override void Close()
    {
        ReleaseResources(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void ReleaseResources(bool disposing)
    {
        if (disposing && !disposed && Core != null)
        {
            Core.Close();
        }
        disposed = true;
    }

    public override void Flush()
    {
        if (disposed)
        {
            throw new ObjectDisposedException(LanvoDex.Actions.PdfNamedAction.b("", 15));
        }
        Core.Flush();
    }

    public void Finish()
    {
        Core.aftu();
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        if (disposed)
        {
            throw new ObjectDisposedException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }
        return Core.Read(buffer, offset, count);
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        throw new NotSupportedException();
    }

    public override void SetLength(long value)
    {
        throw new NotSupportedException();
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        if (disposed)
        {
            throw new ObjectDisposedException(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
        Core.Write(buffer, offset, count);
    }

    void IDisposable.Dispose()
    {
        this.ReleaseResources(true);
        GC.SuppressFinalize(this);
    }

    public static byte[] DecodeBytes(string value)
    {
        return ZlibStreamCore.__n5feceb66ffc86f38d952786c(value, typeof(ZlibCompressStream));
    }

    public static byte[] ConvertBytes(byte[] data)
    {
        return ZlibStreamCore.__n6b86b273ff34fce19d6b804e(data, typeof(ZlibCompressStream));
    }

    public static string ToText(byte[] data)
    {
        return ZlibStreamCore.aftv(data, typeof(ZlibCompressStream));
    }

    public static byte[] TransformBytes(byte[] data)
    {
        return ZlibStreamCore.__n5feceb66ffc86f38d952786c(data, typeof(ZlibCompressStream));
    }
}
#endif
