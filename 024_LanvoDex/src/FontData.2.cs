/*
 * Mutable holder for one font's data, where each field is read by a method with no argument and
 * replaced by a same-named method taking one value. The constructor gives every object-typed field
 * except the name and font bytes a new empty instance, so those getters return non-null until a
 * setter replaces them. The matrix starts as the identity and the bounding box as four zeros.
 * Setters store the reference they are given, so later changes to that object show through this
 * instance.
 */
using System;

internal class FontData
{
	private MetricsTable metrics;
	
	private OutlineSet outlines;
	
	private string fontName;
	
	/// <summary>
	/// Marked obsolete, yet the constructor still creates it and Encoding() and Encoding(value)
	/// still read and write it.
	/// </summary>
	[Obsolete("please use Type1Font.Encoding instead")]
	private EncodingMap encoding;
	
	/// <summary>
	/// Starts at zero; nothing in this class keeps it in step with the outline or width data.
	/// </summary>
	private int glyphCount;
	
	private int flags;
	
	private AffineMatrix matrix;
	
	private BoundingBoxValues boundingBox;
	
	private int weight;
	
	private WidthTable widths;
	
	private double italicAngle;
	
	private HintSet hints;
	
	private RenderOptionSet renderOptions;
	
	private byte[] fontBytes;

	/// <summary>
	/// Returns the stored array itself, or null if the setter was never called.
	/// </summary>
	public byte[] FontBytes()
	{
		return fontBytes;
	}
	
	public void FontBytes(byte[] value)
	{
		fontBytes = value;
	}
	
	public MetricsTable Metrics()
	{
		return metrics;
	}
	
	public void Metrics(MetricsTable value)
	{
		metrics = value;
	}
	
	public OutlineSet Outlines()
	{
		return outlines;
	}
	
	public void Outlines(OutlineSet value)
	{
		outlines = value;
	}
	
	public string FontName()
	{
		return fontName;
	}
	
	public void FontName(string value)
	{
		fontName = value;
	}
	
	public EncodingMap Encoding()
	{
		return encoding;
	}
	
	public void Encoding(EncodingMap value)
	{
		encoding = value;
	}
	
	public int GlyphCount()
	{
		return glyphCount;
	}
	
	public void GlyphCount(int value)
	{
		glyphCount = value;
	}
	
	public int Flags()
	{
		return flags;
	}
	
	public void Flags(int value)
	{
		flags = value;
	}
	
	public AffineMatrix Matrix()
	{
		return matrix;
	}
	
	public void Matrix(AffineMatrix value)
	{
		matrix = value;
	}

	public BoundingBoxValues BoundingBox()
	{
		return boundingBox;
	}
	
	public void BoundingBox(BoundingBoxValues value)
	{
		boundingBox = value;
	}
	
	public int Weight()
	{
		return weight;
	}
	
	public void Weight(int value)
	{
		weight = value;
	}
	
	public WidthTable Widths()
	{
		return widths;
	}
	
	public void Widths(WidthTable value)
	{
		widths = value;
	}
	
	public double ItalicAngle()
	{
		return italicAngle;
	}
	
	public void ItalicAngle(double value)
	{
		italicAngle = value;
	}
	
	public HintSet Hints()
	{
		return hints;
	}
	
	public void Hints(HintSet value)
	{
		hints = value;
	}
	
	public RenderOptionSet RenderOptions()
	{
		return renderOptions;
	}
	
	public void RenderOptions(RenderOptionSet value)
	{
		renderOptions = value;
	}
	
	public FontData()
	{
		metrics = new MetricsTable();
		outlines = new OutlineSet();
		encoding = new EncodingMap();
		matrix = new AffineMatrix();
		boundingBox = new BoundingBoxValues();
		widths = new WidthTable();
		hints = new HintSet();
		renderOptions = new RenderOptionSet();
		// The array passed to matrix.alzw is 1, 0, 0, 1, 0, 0, which read as the six-number affine
		// form a, b, c, d, e, f is the identity: (x, y) maps to (x, y).
		matrix.alzw(new double[6]
		{
			1.0,
			0.0,
			0.0,
			1.0,
			0.0,
			0.0
		});
		// A new double[4] holds four zeros.
		boundingBox.qlm(new double[4]);
	}
}
