using System;
using System.IO;

internal class ImageMargins
{
    private readonly double bottom;
    private readonly double left;
    private readonly double right;
    private readonly double top;

    public ImageMargins(double left, double right, double top, double bottom)
    {
        this.left = left;
        this.right = right;
        this.top = top;
        this.bottom = bottom;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsEmpty()
    {
        if (this.left != 0d || this.right != 0d || this.top != 0d)
        {
            return false;
        }
        return this.bottom == 0d;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool HasPositive()
    {
        if (this.left > 0d || this.right > 0d || this.top > 0d)
        {
            return true;
        }
        return this.bottom > 0d;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool HasNegative()
    {
        if (this.left < 0d || this.right < 0d || this.top < 0d)
        {
            return true;
        }
        return this.bottom < 0d;
    }

    public System.Drawing.RectangleF Apply(System.Drawing.RectangleF bounds)
    {
        double newLeft = bounds.Left + bounds.Width * this.left;
        double newRight = bounds.Left + bounds.Width * (1d - this.right);
        double newTop = bounds.Top + bounds.Height * this.top;
        double newBottom = bounds.Top + bounds.Height * (1d - this.bottom);
        return System.Drawing.RectangleF.FromLTRB((float)newLeft, (float)newTop, (float)newRight, (float)newBottom);
    }

    public System.Drawing.Rectangle Apply(System.Drawing.Rectangle bounds)
    {
        double newLeft = bounds.Left + bounds.Width * Math.Max(0d, this.left);
        double newRight = bounds.Left + bounds.Width * (1d - Math.Max(0d, this.right));
        double newTop = bounds.Top + bounds.Height * Math.Max(0d, this.top);
        double newBottom = bounds.Top + bounds.Height * (1d - Math.Max(0d, this.bottom));
        return System.Drawing.Rectangle.FromLTRB(MathHelper.Round(newLeft), MathHelper.Round(newTop), MathHelper.Round(newRight), MathHelper.Round(newBottom));
    }

    public System.Drawing.RectangleF ApplyOutset(System.Drawing.RectangleF bounds)
    {
        double horizontalScale = 1d / (1d - Math.Min(0d, this.left + this.right));
        double verticalScale = 1d / (1d - Math.Min(0d, this.top + this.bottom));
        double outsetLeft = -Math.Min(0d, this.left);
        double outsetRight = -Math.Min(0d, this.right);
        double outsetTop = -Math.Min(0d, this.top);
        double outsetBottom = -Math.Min(0d, this.bottom);
        double newLeft = bounds.Left + bounds.Width * outsetLeft * horizontalScale;
        double newRight = bounds.Left + bounds.Width * (1d - outsetRight * horizontalScale);
        double newTop = bounds.Top + bounds.Height * outsetTop * verticalScale;
        double newBottom = bounds.Top + bounds.Height * (1d - outsetBottom * verticalScale);
        return System.Drawing.RectangleF.FromLTRB((float)newLeft, (float)newTop, (float)newRight, (float)newBottom);
    }

    public RasterImage Crop(byte[] data)
    {
        using (RasterImage image = new RasterImage(data))
        {
            System.Drawing.Rectangle bounds = this.Apply(new System.Drawing.Rectangle(0,
                0, image.GetWidth(), image.GetHeight()));
            RasterImage result;
            result = image.Crop(bounds);
            return result;
        }
    }

    public override int GetHashCode()
    {
        return ((HashHelper.GetHash(this.left) >>
            1) ^ (HashHelper.GetHash(this.right) << 3)) ^ (HashHelper.GetHash(this.top) << 1) ^ (HashHelper.GetHash(this.bottom) >> 3);
    }

    public static bool IsNullOrEmpty(ImageMargins margins)
    {
        if (margins != null)
        {
            return margins.IsEmpty();
        }
        return true;
    }

    public static int GetImageHash(byte[] data, ImageMargins margins)
    {
        Guid contentId = ContentHash.ComputeGuid(data);
        int dataHash = contentId.GetHashCode();
        int marginsHash;
        if (margins != null && margins.HasPositive())
        {
            marginsHash = margins.GetHashCode();
        }
        else
        {
            marginsHash = 0;
        }
        return dataHash ^ marginsHash;
    }

    public static int GetImageHash(byte[] data, ImageMargins margins, ImageOptions options)
    {
        int hash = GetImageHash(data, margins);
        if (options != null)
        {
            hash = hash * 397 ^ options.GetHashCode();
        }
        return hash;
    }
}

internal sealed class CacheStore : SettingsStoreBase
{
    public CacheStore(FontFace font): base(font)
    {
        this.Initialize();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsReadOnly()
    {
        return false;
    }

    public override void Save(Stream stream)
    {
        FontFileWriter writer = new FontFileWriter();
        writer.Write(base.GetFont(), base.GetGlyphMap(), this.idMap, stream);
    }

    public override System.Collections.Hashtable ToHashtable()
    {
        FontFileWriter writer = new FontFileWriter();
        return writer.GetTables(base.GetFont(), this.idMap, base.GetFont().GetGlyphCount());
    }

    protected override int MapId(int id)
    {
        if (this.idMap.HasKey(id))
        {
            return (int)this.idMap[id];
        }
        int newId = this.idMap.Count;
        this.idMap.Add(id, newId);
        return newId;
    }

    private readonly SortedIntObjectList idMap = new SortedIntObjectList();
}

internal class NamedFontMetric : FontMetric
{
    public NamedFontMetric(string name)
    {
        this.name = name.ToUpper();
    }

    protected internal override double LookupValue(ElementCollection2 elements)
    {
        foreach (DocumentElement element in elements.GetElementList())
        {
            if (element.GetName().Equals(this.name))
            {
                return element.GetValue();
            }
        }
        return Double.NaN;
    }

    public override string Name()
    {
        return this.name;
    }

    private readonly string name;
}

internal class StyleValueReader : Parser2<CssColorValue>
{
    public override bool TryParse(TokenReader reader, out CssColorValue result)
    {
        return ValueParserHelper.TryParseColor(reader, out result);
    }

    public override CssColorValue Parse(TokenReader reader)
    {
        CssColorValue result;
        if (!this.TryParse(reader, out result))
        {
            throw new CssParseException(reader);
        }
        return result;
    }

    public StyleValueReader()
    {
    }
}

internal class ListLabelFormatter : NumberFormatBase
{
    public ListLabelFormatter(CounterStyle style): base(style)
    {
    }

    public override string Format(int number)
    {
        if (number <= 0)
        {
            return this.GetStyle().GetFallback().Format(number);
        }
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        int symbolCount = this.GetStyle().GetSymbols().Count;
        while (number != 0)
        {
            number--;
            int index = number % symbolCount;
            builder.Insert(0, this.GetStyle().GetSymbols()[index]);
            number /= symbolCount;
        }
        return builder.ToString();
    }
}

#if LANVODEX_015_FENTERA4_UNSUPPORTEDSELECTORLIST_COPY
internal class UnsupportedSelectorList : SelectorList
{
    public UnsupportedSelectorList(TokenReader reader): base(reader)
    {
    }

    internal override bool Matches(ActionContext context)
    {
        return false;
    }
}

#endif
internal class StyleToken : CssValue2
{
    internal StyleToken(TokenReader reader, CssLength value): base(reader)
    {
        this.value = value;
        this.isEmpty = false;
    }

    internal StyleToken(TokenReader reader): base(reader)
    {
        this.isEmpty = true;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CssLength Value()
    {
        return this.value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsEmptyValue()
    {
        return this.isEmpty;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override string BuildText()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        if (this.IsEmptyValue())
        {
            builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 11));
        }
        else
        {
            builder.Append((object)this.Value());
        }
        return builder.ToString();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static StyleToken Empty()
    {
        return new StyleToken(TokenReader.CreateEmpty());
    }

    private readonly CssLength value;

    private readonly bool isEmpty;
}

#if LANVODEX_015_FENTERA4_FONTWEIGHT_COPY
// Out: the compiled FontWeightValue is 015 FontWeightValue.cs (CssExpression, ctor(Token, ...), CreateNormal), the copy its callers (imp13 FontWeightProperty, FontFaceRule2, FontProperty) build.
internal class FontWeightValue : CssValue2
{
    internal FontWeightValue(TokenReader reader, LanvoDex.General.Paper.Css.Model.FontWeight keyword): base(reader)
    {
        this.keyword = keyword;
        this.isKeyword = true;
    }

    internal FontWeightValue(TokenReader reader, int number): base(reader)
    {
        this.number = number;
        this.isKeyword = false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsKeyword()
    {
        return this.isKeyword;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Number()
    {
        return this.number;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Paper.Css.Model.FontWeight Keyword()
    {
        return this.keyword;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override string BuildText()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        if (this.IsKeyword())
        {
            builder.Append(CssEnumRegistry.GetConverter<LanvoDex.General.Paper.Css.Model.FontWeight>().Format(this.Keyword()));
        }
        else
        {
            builder.Append(this.Number());
        }
        return builder.ToString();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static FontWeightValue DefaultWeight()
    {
        return new FontWeightValue(TokenReader.CreateEmpty(), LanvoDex.General.Paper.Css.Model.FontWeight.Normal);
    }

    private readonly LanvoDex.General.Paper.Css.Model.FontWeight keyword;

    private readonly int number;

    private readonly bool isKeyword;
}
#endif
