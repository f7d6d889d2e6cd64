// The texture-brush member names BitmapElement uses (it names this class ImageSource2).
internal partial class TextureBrush2
{
    internal byte[] rtx() { return ImageData; }

    internal TransformMatrix ooz() { return Transform; }
}
