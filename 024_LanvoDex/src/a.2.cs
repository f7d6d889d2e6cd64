/// <summary>
/// Provides a filter that shifts luminance through HslColor, a paint that parses hex text into an
/// opaque color on each Evaluate, and a basic job ticket XMP schema whose prefix, namespace and bag
/// name come from DecryptString calls with differing keys.
/// </summary>
internal class ColorOffsetTransform : PixelFilter {
    public ColorOffsetTransform() {
    }

    public override PixelColor Apply(PixelColor color) {
        HslColor hsl = new HslColor(color);
        // The option value is added to the current luminance; alpha comes from the input color,
        // not from the HSL round trip.
        hsl.Luminance(hsl.Luminance() + Options().Value());
        return new PixelColor(color.Alpha(), hsl.ToColor());
    }

    protected override PixelFilter CreateNew() {
        return new ColorOffsetTransform();
    }
}

internal partial class HexColorPaint : Paint {
    public HexColorPaint() {
    }

    public HexColorPaint(string value) {
        Text(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Text() {
        // Null is replaced lazily by an empty string, so the length check in Evaluate never sees
        // null.
        if (text == null) {
            text = string.Empty;
        }
        return text;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Text(string value) {
        text = value;
    }

    protected override PixelColor Evaluate(RenderContext context) {
        if (Text().Length == 0) {
            return PixelColor.Empty;
        }
        return ParseHex(Text());
    }

    public override ObjectCopy Clone() {
        HexColorPaint copy = new HexColorPaint();
        copy.Text(Text());
        this.CopyTo(copy);
        return copy;
    }

    internal static PixelColor ParseHex(string value) {
        // The OR with -16777216 (0xFF000000) sets the top byte, making the alpha 255 whatever the
        // parsed value held there.
        int argb = ColorParser.ParseRgb(value) | -16777216;
        return new PixelColor(argb);
    }
}

internal class JobTicketXmpSchema : LanvoDex.Xmp.XmpSchema {
    [System.Runtime.CompilerServices.SpecialName]
    public override LanvoDex.Xmp.XmpSchemaType SchemaType() {
        return LanvoDex.Xmp.XmpSchemaType.BasicJobTicketSchema;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override string Prefix() {
        int key = 0;
        return LanvoDex.Annotations.PdfActionAnnotation.DecryptString("", key);
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override string NamespaceUri() {
        int key = 8;
        return LanvoDex.Annotations.PdfActionAnnotation.DecryptString("", key);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public XmpArrayNode ValueBag() {
        XmpArrayNode bag;
        int key = 6;
        bag = CreateArray(LanvoDex.Annotations.PdfActionAnnotation.DecryptString("", key), LanvoDex.Xmp.XmpArrayType.Bag);
        return bag;
    }

    protected internal JobTicketXmpSchema(LanvoDex.Xmp.XmpMetadata metadata) : base(metadata) {
    }
}
