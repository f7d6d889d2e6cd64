// Written from its callers: the picture fill the chart writer sets (EntryIndexer.6 WriteFill/WriteLine) through
// GradientBuilder.Image, implemented by ImageFillStyle. The writer sets the values in ImageFillStyle's declaration order
// (image, index, tiled flag, the tile offsets/scales/alignment/flip, then the stretch mode, its four insets and zoom),
// so each member forwards to the ImageFillStyle member of that place; the enum values pass over by number.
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

    void Apply(DataSourceInfo alignment);

    void Apply(GradientAngle flip);

    void Apply(ErrorCode7 mode);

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

    void IChartImage.Apply(DataSourceInfo alignment)
    {
        Anchor((ColorTheme)alignment);
    }

    void IChartImage.Apply(GradientAngle flip)
    {
        Wrap((DataValidationType2)flip);
    }

    void IChartImage.Apply(ErrorCode7 mode)
    {
        Mode((FillKind5)mode);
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
