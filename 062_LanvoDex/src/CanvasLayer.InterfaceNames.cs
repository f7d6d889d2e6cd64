// CanvasLayer's getters, written as properties, under the method names of its interface FilterSettings (in the slot order
// TextStateLayer implements them); MultiplyMatrix goes to the inner text state like the other members.
internal sealed partial class CanvasLayer
{
    double FilterSettings.WordSpacing()
    {
        return this.WordSpacing;
    }

    double FilterSettings.HorizontalScaling()
    {
        return this.HorizontalScaling;
    }

    IFontFace FilterSettings.FontSize()
    {
        return this.FontSize;
    }

    double FilterSettings.TextMatrix()
    {
        return this.TextMatrix;
    }

    TextRenderingMode FilterSettings.Tag()
    {
        return this.Tag;
    }

    double FilterSettings.RenderingMode()
    {
        return this.RenderingMode;
    }

    double FilterSettings.Leading()
    {
        return this.Leading;
    }

    AffineMatrix2 FilterSettings.LineMatrix()
    {
        return this.Font2;
    }

    AffineMatrix2 FilterSettings.Rise()
    {
        return this.Rise;
    }

    object FilterSettings.FontResource()
    {
        return this.FontResource;
    }

    public AffineMatrix2 MultiplyMatrix(AffineMatrix2 matrix)
    {
        return this.InnerSettings.MultiplyMatrix(matrix);
    }
}
