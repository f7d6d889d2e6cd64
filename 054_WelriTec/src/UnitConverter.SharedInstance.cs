using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Spire.Layouting;

internal partial class UnitConverter : IDisposable
{
	#region Constants
	internal const int DefaultDpi = 96;
	#endregion

	#region Fields
	[ThreadStatic]
	private static Graphics s_graphics = null;
	private static Bitmap s_bitmap = null;
	private double[] m_factors = null;
	[ThreadStatic]
	private static UnitConverter s_instance = null;
	#endregion

	#region Properties
	//Returns the conversion factors to different units.
	private double[] ConversionFactors
	{
		get
		{
			if (m_factors == null)
			{
				InitFactors();
			}
			return m_factors;
		}
	}

	//Returns the instance of the measurement context
	public static UnitConverter GetInstance()
	{
		if (s_instance == null)
		{
			s_instance = new UnitConverter();
		}
		return s_instance;
	}

	//Returns the graphics for measurement.
	public static Graphics GetSharedGraphics()
	{
		if (s_graphics == null)
		{
			s_bitmap = new Bitmap(1, 1);
			s_graphics = Graphics.FromImage(s_bitmap);
		}
		return s_graphics;
	}
	#endregion

	#region Constructors
	public UnitConverter() : this(GetSharedGraphics()) { }

	//Create an measuring context instance
	public UnitConverter(Graphics g)
	{
		InitFactors(g);
	}
	#endregion

	#region Current units -> Pixel

	//Performs conversion of the given value expressed in sourceUnits to targetUnits.
	public double ConvertUnits(double value, PrintUnits sourceUnits, PrintUnits targetUnits)
	{
		//Checking units - if units coincide, then return the initial value without changes.
		if ((sourceUnits == targetUnits))
		{
			return value;
		}
		else
		{
			//sourceUnits -> pixel -> targetUnits.
			double pixels = ToPixels(value, sourceUnits);
			return FromPixels(pixels, targetUnits);
		}
	}

	//Performs conversion of the given value expressed in pageUnits to Pixel.
	public float ToPixels(float value, PrintUnits units)
	{
		//PageUnit is not Pixel
		//Result value calculation
		if (units == PrintUnits.Pixel)
		{
			return value;
		}
		else
		{
			return (float)(value * m_factors[(int)units]);
		}
	}

	//Performs conversion of the given value expressed in pageUnits to Pixel.
	public double ToPixels(double value, PrintUnits units)
	{
		//PageUnit is not Pixel
		//Result value calculation
		if (units == PrintUnits.Pixel)
		{
			return value;
		}
		else
		{
			return value * m_factors[(int)units];
		}
	}

	public RectangleF ToPixels(RectangleF rect, PrintUnits units)
	{
		float X = (float)ToPixels(rect.X, units);
		float Y = (float)ToPixels(rect.Y, units);
		float Width = (float)ToPixels(rect.Width, units);
		float Height = (float)ToPixels(rect.Height, units);
		return new RectangleF(X, Y, Width, Height);
	}

	public PointF ToPixels(PointF point, PrintUnits units)
	{
		float X = (float)ToPixels(point.X, units);
		float Y = (float)ToPixels(point.Y, units);
		return new PointF(X, Y);
	}

	public SizeF ToPixels(SizeF size, PrintUnits units)
	{
		float Width = (float)ToPixels(size.Width, units);
		float Height = (float)ToPixels(size.Height, units);
		return new SizeF(Width, Height);
	}
	#endregion

	#region Pixel -> current units

	//Performs conversion from the pixel units to pageUnit.
	public float FromPixels(float value, PrintUnits units)
	{
		//PageUnit is not Pixel
		//Result value calculation
		if ((units == PrintUnits.Pixel))
		{
			return value;
		}
		else
		{
			return (float)(value / m_factors[(int)units]);
		}
	}

	//Performs conversion from the pixel units to pageUnit.
	public double FromPixels(double value, PrintUnits units)
	{
		//PageUnit is not Pixel
		//Result value calculation
		if ((units == PrintUnits.Pixel))
		{
			return value;
		}
		else
		{
			return value / m_factors[(int)units];
		}
	}

	//Performs conversion from the pixel units to pageUnit.
	public RectangleF FromPixels(RectangleF rect, PrintUnits units)
	{
		float X = (float)FromPixels(rect.X, units);
		float Y = (float)FromPixels(rect.Y, units);
		float Width = (float)FromPixels(rect.Width, units);
		float Height = (float)FromPixels(rect.Height, units);
		return new RectangleF(X, Y, Width, Height);
	}

	//Performs conversion from the pixel units to pageUnit.
	public PointF FromPixels(PointF point, PrintUnits units)
	{
		float X = (float)FromPixels(point.X, units);
		float Y = (float)FromPixels(point.Y, units);
		return new PointF(X, Y);
	}

	//Performs conversion from the pixel units to pageUnit.
	public SizeF ToPixels(Size size, PrintUnits units)
	{
		float Width = (float)FromPixels(size.Width, units);
		float Height = (float)FromPixels(size.Height, units);
		return new SizeF(Width, Height);
	}

	//Performs conversion from the pixel units to pageUnit.
	public SizeF FromPixels(SizeF size, PrintUnits units)
	{
		float Width = (float)FromPixels(size.Width, units);
		float Height = (float)FromPixels(size.Height, units);
		return new SizeF(Width, Height);
	}
	#endregion

	#region Current units -> Pixel (точное, dpi задается отдельно)
	//dpi - dots per inch
	public float ToPixels(float value, PrintUnits units, float dpi)
	{
		//PageUnit is not Pixel.
		//Result value calculation.
		if ((units == PrintUnits.Pixel))
		{
			return value;
		}
		else
		{
			double[] factors = GetFactors(dpi);
			return (float)(value * factors[(int)units]);
		}
	}

	public double ToPixels(double value, PrintUnits units, float dpi)
	{
		//PageUnit is not Pixel.
		//Result value calculation.
		if ((units == PrintUnits.Pixel))
		{
			return value;
		}
		else
		{
			double[] factors = GetFactors(dpi);
			return value * factors[(int)units];
		}
	}

	public float FromPixels(float value, Spire.Layouting.PrintUnits units, float dpi)
	{
		//PageUnit is not Pixel.
		if ((units == PrintUnits.Pixel))
		{
			return value;
		}
		else
		{
			//Result value calculation.
			double[] factors = GetFactors(dpi);
			return (float)(value / factors[(int)units]);
		}
	}

	public double FromPixels(double value, PrintUnits units, float dpi)
	{
		//PageUnit is not Pixel.
		//Result value calculation.
		if ((units == PrintUnits.Pixel))
		{
			return value;
		}
		else
		{
			double[] factors = GetFactors(dpi);
			return value / factors[(int)units];
		}
	}

	public SizeF ToPixels(SizeF size, PrintUnits units, float dpi)
	{
		float Width = (float)FromPixels(size.Width, units, dpi);
		float Height = (float)FromPixels(size.Height, units, dpi);
		return new SizeF(Width, Height);
	}

	//dpiX, dpiY - dots per inch
	public SizeF ToPixels(SizeF size, PrintUnits units, float dpiX, float dpiY)
	{
		float Width = (float)FromPixels(size.Width, units, dpiX);
		float Height = (float)FromPixels(size.Height, units, dpiY);
		return new SizeF(Width, Height);
	}

	private double[] GetFactors(float dpi)
	{
		double[] result = new double[7];
		result[0] = dpi / (75f);
		result[1] = dpi / (300f);
		result[2] = dpi;
		result[3] = dpi / (25.4f);
		result[4] = dpi / 2.54f;
		result[5] = 1d;
		result[6] = dpi / (72f);
		return result;
	}
	#endregion

	#region Private Methods

	//Calculates the conversion factors from the default resolution
	private void InitFactors()
	{
		double dpi = DefaultDpi;
		m_factors = new double[7]
		{
			dpi / 75,
			dpi / 300,
			dpi / 1,
			dpi / 25.4f,
			dpi / 2.54f,
			1d,
			dpi / 72d
		};
	}

	//Calculates the conversion factors from the given resolution
	private void InitFactors(Graphics g)
	{
		if (g == null)
		{
			throw new ArgumentNullException("g");
		}

		Point[] points = new Point[1] { new Point(1, 1) };

		GraphicsContainer container = g.BeginContainer(new RectangleF(0f, 0f, 1f, 1f), new RectangleF(0f, 0f, 1f, 1f), GraphicsUnit.Pixel);
		g.PageUnit = GraphicsUnit.Inch;

		g.TransformPoints(CoordinateSpace.Device, CoordinateSpace.Page, points);

		g.EndContainer(container);
		// libgdiplus lacks GdipTransformPointsI (the point stays 1,1); one inch, page to device, is the graphics' DpiX.
		double dpi = g.DpiX;

		m_factors = new double[7]
		{
			dpi / 75,
			dpi / 300,
			dpi / 1,
			dpi / 25.4f,
			dpi / 2.54f,
			1d,
			dpi / 72d
		};
	}

	#endregion

	#region IDisposable

	//Releases unmanaged resources
	public void Dispose()
	{
		if ((s_bitmap != null))
		{
			s_bitmap.Dispose();
			s_bitmap = null;
		}

		if ((s_graphics != null))
		{
			s_graphics.Dispose();
			s_graphics = null;
		}

		m_factors = null;
		s_instance = null;
	}
	#endregion
}
