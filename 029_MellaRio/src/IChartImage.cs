// Written from its callers: the picture fill the chart writer sets (EntryIndexer.WriteCell WriteFill/WriteLine) through
// GradientBuilder.Image, implemented by ImageFillStyle. The writer sets the values in ImageFillStyle's declaration order
// (image, index, tiled flag, the tile offsets/scales/alignment/flip, then the stretch mode, its four insets and zoom),
// so each member forwards to the ImageFillStyle member of that place. The tile alignment, flip and stretch mode come as
// ImageFillStyle's own types, from the Formatter conversions of the fill's tile/stretch info (ToSmoothKind, ToRenderKind,
// ToHintKind over PageLayout3.Alignment/Fill and CellFormat4.Fill).
using System.Drawing;

internal interface IChartImage
{
    void Apply(Image image);

    void Apply(int index);

    void Apply(bool tiled);

    void Apply(double offsetX);

    void SetIndex(double offsetY);

    void SetVisible(double scaleX);

    void SetTop(double scaleY);

    void Apply(ColorTheme alignment);

    void Apply(DataValidationType2 flip);

    void Apply(FillKind5 mode);

    void SetHeight(double left);

    void SetWidth(double top);

    void Spacing(double right);

    void Spread(double bottom);

    void Zoom(double scale);
}

internal partial class ImageFillStyle
{
    void IChartImage.Apply(Image image)
    {
        Image = image;
    }

    void IChartImage.Apply(int index)
    {
        Index(index);
    }

    void IChartImage.Apply(bool tiled)
    {
        Visible(tiled);
    }

    void IChartImage.Apply(double offsetX)
    {
        Brightness(offsetX);
    }

    void IChartImage.SetIndex(double offsetY)
    {
        OffsetY(offsetY);
    }

    void IChartImage.SetVisible(double scaleX)
    {
        ForegroundOpacity = scaleX;
    }

    void IChartImage.SetTop(double scaleY)
    {
        Contrast(scaleY);
    }

    void IChartImage.Apply(ColorTheme alignment)
    {
        Anchor(alignment);
    }

    void IChartImage.Apply(DataValidationType2 flip)
    {
        Wrap(flip);
    }

    void IChartImage.Apply(FillKind5 mode)
    {
        Mode(mode);
    }

    void IChartImage.SetHeight(double left)
    {
        ShiftX(left);
    }

    void IChartImage.SetWidth(double top)
    {
        ShiftY(top);
    }
}

// GradientBuilder's picture fill: the painter's one IChartImage, TextureBrushSource.
internal partial class HatchBrushPainter
{
    IChartImage GradientBuilder.Image
    {
        get { return TextureBrushSource; }
    }
}
