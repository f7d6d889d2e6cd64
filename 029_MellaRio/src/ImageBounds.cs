internal class ImageBounds
{
	private int x;

	private int y;

	private int width;

	private int height;

	private double dpiX;

	private double dpiY;

	public static ImageBounds Create()
	{
		return Create(0, 0, 96.0, 96.0);
	}

	public static ImageBounds Create(int width, int height, double dpiX, double dpiY)
	{
		return new ImageBounds(0, 0, width, height, dpiX, dpiY);
	}

	public static ImageBounds Create(int left, int top, int right, int bottom, double dpiX, double dpiY)
	{
		int a = right - left;
		int b = bottom - top;
		return new ImageBounds(left, top, a, b, dpiX, dpiY);
	}

	public static ImageBounds Create(int left, int top, int right, int bottom, int extentX, int extentY)
	{
		int num2 = right - left;
		int num3 = bottom - top;
		double a = num2 / UnitConverter2.EmuToInches(extentX);
		double b = num3 / UnitConverter2.EmuToInches(extentY);
		return new ImageBounds(left, top, num2, num3, a, b);
	}

	private ImageBounds()
	{
	}

	private ImageBounds(int left, int top, int w, int h, double resolutionX, double resolutionY)
	{
		x = left;
		y = top;
		width = w;
		height = h;
		dpiX = resolutionX;
		dpiY = resolutionY;
	}

	public int X()
	{
		return x;
	}

	public void SetX(int value)
	{
		x = value;
	}

	public int Y()
	{
		return y;
	}

	public void SetY(int value)
	{
		y = value;
	}

	public int Right()
	{
		return X() + Width();
	}

	public int Bottom()
	{
		return Y() + Height();
	}

	public int Width()
	{
		return width;
	}

	public void SetWidth(int value)
	{
		width = value;
	}

	public int Height()
	{
		return height;
	}

	public void SetHeight(int value)
	{
		height = value;
	}

	public double DpiX()
	{
		return dpiX;
	}

	public void SetDpiX(double value)
	{
		dpiX = value;
	}

	public double DpiY()
	{
		return dpiY;
	}

	public void SetDpiY(double value)
	{
		dpiY = value;
	}

	public double PhysicalWidth()
	{
		return UnitConverter2.PixelsToPoints(width, dpiX);
	}

	public double PhysicalHeight()
	{
		return UnitConverter2.PixelsToPoints(height, dpiY);
	}

	public int RoundedWidth()
	{
		double num2 = UnitConverter2.PixelsToPoints(Width(), DpiX());
		return UnitConverter2.PointsToEmu(num2);
	}

	public int RoundedHeight()
	{
		double num2 = UnitConverter2.PixelsToPoints(Height(), DpiY());
		return UnitConverter2.PointsToEmu(num2);
	}

	public int TruncatedWidth()
	{
		return UnitConverter2.PixelsToTwips(Width(), DpiX());
	}

	public int TruncatedHeight()
	{
		return UnitConverter2.PixelsToTwips(Height(), DpiY());
	}
}
