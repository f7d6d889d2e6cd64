using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
#if LANVODEX_015_ZLIB_COPY
using LanvoDex.General.Paper.Base.Zip;
#endif
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BoxSides : CssValue2
{
    private TokenReader topToken;
    private TokenReader rightToken;
    private TokenReader bottomToken;
    private TokenReader leftToken;
    private CssLength topLength;
    private CssLength rightLength;
    private CssLength bottomLength;
    private CssLength leftLength;
    private bool hasTop;
    private bool hasRight;
    private bool hasBottom;
    private bool hasLeft;
    internal BoxSides()
        : base(TokenReader.Empty())
    {
    }
    internal void SetTop(TokenReader token, CssLength length)
    {
        topToken = token;
        topLength = length;
        hasTop = false;
    }
    internal void SetRight(TokenReader token, CssLength length)
    {
        rightToken = token;
        rightLength = length;
        hasRight = false;
    }
    internal void SetBottom(TokenReader token, CssLength length)
    {
        bottomToken = token;
        bottomLength = length;
        hasBottom = false;
    }
    internal void SetLeft(TokenReader token, CssLength length)
    {
        leftToken = token;
        leftLength = length;
        hasLeft = false;
    }
    internal void SetTop(TokenReader token)
    {
        topToken = token;
        hasTop = true;
    }
    internal void SetRight(TokenReader token)
    {
        rightToken = token;
        hasRight = true;
    }
    internal void SetBottom(TokenReader token)
    {
        bottomToken = token;
        hasBottom = true;
    }
    internal void SetLeft(TokenReader token)
    {
        leftToken = token;
        hasLeft = true;
    }
    [SpecialName]
    public bool HasTop()
    {
        return hasTop;
    }
    [SpecialName]
    public bool HasRight()
    {
        return hasRight;
    }
    [SpecialName]
    public bool HasBottom()
    {
        return hasBottom;
    }
    [SpecialName]
    public bool HasLeft()
    {
        return hasLeft;
    }
    [SpecialName]
    public CssLength TopUnit()
    {
        return topLength;
    }
    [SpecialName]
    public CssLength RightUnit()
    {
        return rightLength;
    }
    [SpecialName]
    public CssLength BottomUnit()
    {
        return bottomLength;
    }
    [SpecialName]
    public CssLength LeftUnit()
    {
        return leftLength;
    }
    [SpecialName]
    protected override string BuildText()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.AppendFormat("", HasTop() ? "" : TopUnit().ToString());
        stringBuilder.AppendFormat("", HasRight() ? "" : RightUnit().ToString());
        stringBuilder.AppendFormat("", HasBottom() ? "" : BottomUnit().ToString());
        stringBuilder.AppendFormat("", HasLeft() ? "" : LeftUnit().ToString());
        return stringBuilder.ToString();
    }
    [SpecialName]
    public static BoxSides Create()
    {
        BoxSides sides = new BoxSides();
        sides.SetTop(TokenReader.Empty());
        sides.SetRight(TokenReader.Empty());
        sides.SetBottom(TokenReader.Empty());
        sides.SetLeft(TokenReader.Empty());
        return sides;
    }
}
#if LANVODEX_015_FENTERA7_BORDERLEFTWIDTHPROPERTY_COPY
internal class BorderLeftWidthProperty : TypedStyleProperty<BorderWidth2>
{
    internal BorderLeftWidthProperty(TokenReader token, IList<TokenReader> values)
        : base(PropertyType.BorderLeftWidth, token, values)
    {
    }
    internal BorderLeftWidthProperty(BorderWidth2 value)
        : base(PropertyType.BorderLeftWidth, value)
    {
    }
    private BorderLeftWidthProperty()
    {
    }
    internal override BorderWidth2 TypedValue(IList<TokenReader> values)
    {
        TokenListParser reader = new TokenListParser(GetPropertyType(), values);
        reader.Parse();
        SetPriority(reader.Priority());
        TokenReader token = reader.SingleToken();
        TokenType tokenType = token.GetTokenType();
        switch (tokenType)
        {
            case TokenType.KeywordThin:
            case TokenType.KeywordThick:
            case TokenType.KeywordMedium:
                BorderWidth borderWidth;
                if (new EnumParser<BorderWidth>().TryParse(token, out borderWidth))
                {
                    return new BorderWidth2(token, borderWidth);
                }
                throw new CssParseException(token);
        }
        CssLength length;
        if (new LengthParser().TryParse(token, out length))
        {
            return new BorderWidth2(token, length);
        }
        throw new CssParseException(token);
    }
    protected override TypedStyleProperty<BorderWidth2> CreateInstance()
    {
        return new BorderLeftWidthProperty();
    }
    [SpecialName]
    public static BorderLeftWidthProperty CreateInitial()
    {
        return new BorderLeftWidthProperty(BorderWidth2.Initial());
    }
    [SpecialName]
    public static BorderLeftWidthProperty CreateInherit()
    {
        return new BorderLeftWidthProperty(BorderWidth2.Inherit());
    }
}
#endif
internal class TextStyleProperties : StyleNodeBase
{
    internal TextStyleProperties(ComputedStyle style)
        : base(style)
    {
    }
    [SpecialName]
    public System.Drawing.Color Color()
    {
        ColorPropertyValue value = Resolve<TextEmphasisColorProperty>(TextEmphasisColorProperty.FromColor(GetContext().CurrentColor())).TypedValue();
        return new ColorValue(value.Value(), GetContext()).ToColor();
    }
    [SpecialName]
    public TextEmphasisPositionPair Font()
    {
        return Resolve<TextEmphasisPositionParser>(TextEmphasisPositionParser.Initial).TypedValue();
    }
    [SpecialName]
    public SpacingValue Spacing()
    {
        return Resolve<SpacingProperty>(SpacingProperty.Initial()).TypedValue();
    }
}
internal class DecorationProperties : StyleNodeBase
{
    internal DecorationProperties(ComputedStyle style)
        : base(style)
    {
    }
    [SpecialName]
    public System.Drawing.Color TextDecorationColor()
    {
        TextDecorationColorProperty property = GetProperty<TextDecorationColorProperty>(PropertyType.TextDecorationColor);
        if (property != null)
        {
            return new ColorValue(property.TypedValue().Value(), GetContext()).ToColor();
        }
        return GetContext().CurrentColor();
    }
    [SpecialName]
    public TextDecoration TextDecoration()
    {
        return Resolve<TextDecorationLineProperty>(TextDecorationLineProperty.Initial()).TypedValue().Value();
    }
    [SpecialName]
    public TextDecorationStyle TextDecorationStyle()
    {
        return Resolve<TextDecorationStyleProperty>(TextDecorationStyleProperty.CreateSolid()).TypedValue().Value();
    }
    [SpecialName]
    public TextDecorationSkip TextDecorationSkip()
    {
        return Resolve<DecorationSkipProperty>(DecorationSkipProperty.Initial()).TypedValue().Value();
    }
}
internal class RestProperties : StyleNodeBase
{
    internal RestProperties(ComputedStyle style)
        : base(style)
    {
    }
    [SpecialName]
    public RestValue RestAfter()
    {
        return SetProperty<RestAfterProperty>(PropertyType.RestAfter, RestAfterProperty.DefaultValue()).TypedValue();
    }
    [SpecialName]
    public RestValue RestBefore()
    {
        return SetProperty<ValueComponent>(PropertyType.RestBefore, ValueComponent.DefaultValue()).TypedValue();
    }
}
// Deflater: the codec of the embedded zlib library copy (its DeflateEngine/InflateEngine are held nowhere); deflate goes through System.IO.Compression.
#if LANVODEX_015_ZLIB_COPY
internal sealed class Deflater
{
    public byte[] InputBuffer;
    public int InputPosition;
    public int InputAvailable;
    public long TotalInput;
    public byte[] OutputBuffer;
    public int OutputPosition;
    public int OutputAvailable;
    public long TotalOutput;
    public string Name;
    internal DeflateEngine DeflateState;
    internal InflateEngine InflateState;
    internal long RunningChecksum;
    [SpecialName]
    public long Checksum()
    {
        return RunningChecksum;
    }
    public CompressionLevel Level = CompressionLevel.Default;
    public int WindowBits = 15;
    public CompressionStrategy Strategy;
    public Deflater()
    {
    }
    public Deflater(CompressionMode mode)
    {
        if (mode != CompressionMode.Compress)
        {
            if (mode != CompressionMode.Decompress)
            {
                throw new StyleSheetException("");
            }
            if (InitializeWithWindowBits() != 0)
            {
                throw new StyleSheetException("");
            }
            return;
        }
        if (InitializeDeflate() != 0)
        {
            throw new StyleSheetException("");
        }
    }
    public int InitializeWithWindowBits()
    {
        return SetWindowBits(WindowBits);
    }
    public int InitializeWithWindowBits(bool expectHeader)
    {
        return InitializeInflate(WindowBits, expectHeader);
    }
    public int SetWindowBits(int windowBits)
    {
        WindowBits = windowBits;
        return InitializeInflate(windowBits, true);
    }
    public int InitializeInflate(int windowBits, bool expectHeader)
    {
        WindowBits = windowBits;
        if (DeflateState != null)
        {
            throw new StyleSheetException("");
        }
        InflateState = new InflateEngine(expectHeader);
        return InflateState.Initialize(this, windowBits);
    }
    public int FlushInflate(FlushType flush)
    {
        if (InflateState == null)
        {
            throw new StyleSheetException("");
        }
        return InflateState.Inflate(flush);
    }
    public int EndInflate()
    {
        if (InflateState == null)
        {
            throw new StyleSheetException("");
        }
        int result = InflateState.End();
        InflateState = null;
        return result;
    }
    public int SyncInflate()
    {
        if (InflateState == null)
        {
            throw new StyleSheetException("");
        }
        return InflateState.Sync();
    }
    public int InitializeDeflate()
    {
        return InitializeDeflate(true);
    }
    public int SetLevel(CompressionLevel level)
    {
        Level = level;
        return InitializeDeflate(true);
    }
    public int SetLevel(CompressionLevel level, bool wantHeader)
    {
        Level = level;
        return InitializeDeflate(wantHeader);
    }
    public int SetLevelAndWindowBits(CompressionLevel level, int windowBits)
    {
        Level = level;
        WindowBits = windowBits;
        return InitializeDeflate(true);
    }
    public int Configure(CompressionLevel level, int windowBits, bool wantHeader)
    {
        Level = level;
        WindowBits = windowBits;
        return InitializeDeflate(wantHeader);
    }
    private int InitializeDeflate(bool wantHeader)
    {
        if (InflateState != null)
        {
            throw new StyleSheetException("");
        }
        DeflateState = new DeflateEngine();
        DeflateState.SetWantsHeader(wantHeader);
        return DeflateState.Initialize(this, Level, WindowBits, Strategy);
    }
    public int FlushDeflate(FlushType flush)
    {
        if (DeflateState == null)
        {
            throw new StyleSheetException("");
        }
        return DeflateState.Deflate(flush);
    }
    public int EndDeflate()
    {
        if (DeflateState == null)
        {
            throw new StyleSheetException("");
        }
        int result = DeflateState.End();
        DeflateState = null;
        return result;
    }
    public void ResetDeflate()
    {
        if (DeflateState == null)
        {
            throw new StyleSheetException("");
        }
        DeflateState.Reset();
    }
    public int SetParameters(CompressionLevel level, CompressionStrategy strategy)
    {
        if (DeflateState == null)
        {
            throw new StyleSheetException("");
        }
        return DeflateState.SetParameters(level, strategy);
    }
    public int Write(byte[] dictionary)
    {
        if (InflateState != null)
        {
            return InflateState.SetDictionary(dictionary);
        }
        if (DeflateState != null)
        {
            return DeflateState.SetDictionary(dictionary);
        }
        throw new StyleSheetException("");
    }
    internal void DrainOutput()
    {
        int length = DeflateState.PendingCount;
        if (length > OutputAvailable)
        {
            length = OutputAvailable;
        }
        if (length == 0)
        {
            return;
        }
        if (DeflateState.Pending.Length <= DeflateState.NextPending
            || OutputBuffer.Length <= OutputPosition
            || DeflateState.Pending.Length < DeflateState.NextPending + length
            || OutputBuffer.Length < OutputPosition + length)
        {
            throw new StyleSheetException(string.Format("", DeflateState.Pending.Length, DeflateState.PendingCount));
        }
        Array.Copy(DeflateState.Pending, DeflateState.NextPending, OutputBuffer, OutputPosition, length);
        OutputPosition += length;
        DeflateState.NextPending += length;
        TotalOutput += length;
        OutputAvailable -= length;
        DeflateState.PendingCount -= length;
        if (DeflateState.PendingCount == 0)
        {
            DeflateState.NextPending = 0;
        }
    }
    internal int Read(byte[] buffer, int offset, int count)
    {
        int length = InputAvailable;
        if (length > count)
        {
            length = count;
        }
        if (length == 0)
        {
            return 0;
        }
        InputAvailable -= length;
        if (DeflateState.WantsHeader())
        {
            RunningChecksum = ChecksumHelper.Compute(RunningChecksum, InputBuffer, InputPosition, length);
        }
        Array.Copy(InputBuffer, InputPosition, buffer, offset, length);
        InputPosition += length;
        TotalInput += length;
        return length;
    }
}
#endif
