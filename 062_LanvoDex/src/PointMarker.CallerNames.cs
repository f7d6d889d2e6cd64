// The names the 062 bubble renderer and data-label layout call on a bubble point (024 PointMarker: centre and size): Center()/Size() (DataLabelLayout.CreateCentered) and the scrambled ᜀ()/ᜁ() (BubbleSeriesRenderer, which knows the class as spr᳑).
internal partial class PointMarker
{
    internal System.Drawing.PointF Center()
    {
        return Position();
    }

    internal float Size()
    {
        return Offset();
    }

    internal System.Drawing.PointF ᜀ()
    {
        return Position();
    }

    internal float ᜁ()
    {
        return Offset();
    }
}
