// Written from its caller (ThumbnailPanel): one thumbnail of the panel: page index, box, image and selection, drawn into the panel.
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

internal class ThumbnailItem
{
    private const double CaptionHeight = 18;
    private readonly int pageIndex;
    private readonly Rect box;
    private BitmapSource image;
    private bool selected;

    public ThumbnailItem(int pageIndex, Rect box)
    {
        this.pageIndex = pageIndex;
        this.box = box;
    }

    public BitmapSource GetImage() { return image; }
    public void SetImage(BitmapSource value) { image = value; }
    public void SetSelected(bool value) { selected = value; }

    // The image over its caption (the page number); the selected page gets a frame.
    public void Draw(DrawingContext dc)
    {
        Rect picture = new Rect(box.X, box.Y, box.Width, box.Height - CaptionHeight);
        if (image != null)
            dc.DrawImage(image, picture);
        dc.DrawRectangle(null, new Pen(selected ? Brushes.SteelBlue : Brushes.Gray, selected ? 2 : 1), picture);
        FormattedText caption = new FormattedText((pageIndex + 1).ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture,
            FlowDirection.LeftToRight, new Typeface("Arial"), 11, Brushes.Black);
        dc.DrawText(caption, new Point(box.X + (box.Width - caption.Width) / 2, picture.Bottom + 2));
    }
}
