internal abstract partial class PatternResource : ContentBase {
    /// <summary>
    /// Clones the current page transform when the pattern is created, so later changes to the
    /// page's graphics do not alter the base that WriteMatrix appends.
    /// </summary>
    internal PatternResource(PdfDocument document) : base(document, false) {
        matricydaRel = new MatricydaRel(document);
        locator = new Locator(this.document, matricydaRel, this);
        baseTransform = this.document.CurrentPage().Graphics().Transform().Clone();
    }

    internal override void WriteResource(PdfWriter writer) {
        int key = 2;
        writer.WriteEntry(LanvoDex.ColorSpace.PdfICCColor.b("", key), LanvoDex.ColorSpace.PdfICCColor.b("", key));
        writer.WriteNumberEntry(LanvoDex.ColorSpace.PdfICCColor.b("", key), PatternType());
    }

    /// <summary>
    /// Image sources are checked before brush sources, and both become a BitmapElement. Any other
    /// brush, or null, returns null, which callers must handle.
    /// </summary>
    internal static PatternResource Create(Brush2 brush, PdfDocument document) {
        var imageSource = brush as ImageSource2;
        if (imageSource != null) {
            return new BitmapElement(document, imageSource);
        }
        var brushSource = brush as BrushSource;
        if (brushSource != null) {
            return new BitmapElement(document, brushSource);
        }
        return null;
    }

    /// <summary>
    /// With no transform, the scale comes from FloatRounder.Round(1d), which gives the identity
    /// matrix if rounding keeps 1. Otherwise the transform is cloned so Multiply leaves the
    /// original untouched, and the base transform is appended, so the pattern transform applies
    /// first. The six Elements are then written as numbers.
    /// </summary>
    protected void WriteMatrix(PdfWriter writer) {
        int key = 9;
        System.Drawing.Drawing2D.Matrix matrix;
        if (GetTransform() == null) {
            float scale = (float)FloatRounder.Round(1d);
            matrix = new System.Drawing.Drawing2D.Matrix(scale, 0f, 0f, scale, 0f, 0f);
        } else {
            matrix = GetTransform().Clone();
            matrix.Multiply(baseTransform, System.Drawing.Drawing2D.MatrixOrder.Append);
        }
        writer.WriteEntry(LanvoDex.ColorSpace.PdfICCColor.b("", key), DateFormatter.FormatNumbers(matrix.Elements));
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType ResourceType() {
        return LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType.Pattern;
    }
}
