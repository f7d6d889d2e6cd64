/// <summary>
/// Adds to the BMP pixel buffer a stored Graphics2 object, exposed through IGraphicsSource; the
/// shorter constructor defaults the resolution to 96 dpi.
/// </summary>
internal class BitmapWriterWithSink : BmpWriter, IGraphicsSource
{
	private Graphics2 graphics;

	public BitmapWriterWithSink(int width, int height, Graphics2 graphics)
		: this(width, height, 96, graphics)
	{
	}

	public BitmapWriterWithSink(int width, int height, int dpi, Graphics2 graphics)
		: base(width, height, dpi)
	{
		this.graphics = graphics;
	}

	public Graphics2 Graphics => graphics;
}
