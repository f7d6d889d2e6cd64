/*
 * Holds font descriptor values as read-only properties over protected fields, which only derived
 * classes can fill because the constructor is protected. IsSymbolic and IsItalic return false
 * unless a derived class overrides them. Metrics builds one XFontMetrics from some of these fields
 * on first access and caches it for all later reads.
 */
using System;
using Spire.PdfViewer.SL.SLSystem.Drawing;

internal class FontDescriptor
{
	protected string baseFont;

	public string BaseFont
	{
		get { return baseFont; }
	}

	protected string fontName;

	public string FontName
	{
		get { return fontName; }
	}

	protected string familyName;

	public string FamilyName
	{
		get { return familyName; }
	}

	protected string styleName;

	public string StyleName
	{
		get { return styleName; }
	}

	protected string encoding;

	public string Encoding
	{
		get { return encoding; }
	}

	protected string fullName;

	public string FullName
	{
		get { return fullName; }
	}

	protected float size;

	/// <summary>
	/// Virtual with a false default, so a derived descriptor for a symbolic font must override it.
	/// </summary>
	public virtual bool IsSymbolic
	{
		get { return false; }
	}

	public float Size
	{
		get { return size; }
	}

	protected int ascent;

	public virtual bool IsItalic
	{
		get { return false; }
	}

	public int Ascent
	{
		get { return ascent; }
	}

	protected int descent;

	public int Descent
	{
		get { return descent; }
	}

	protected int leading;

	public int Leading
	{
		get { return leading; }
	}

	protected int capHeight;

	public int CapHeight
	{
		get { return capHeight; }
	}

	/// <summary>
	/// Bold is a stored field set by derived classes, whereas IsItalic is a virtual computed
	/// property.
	/// </summary>
	protected bool isBoldFlag;

	public bool IsBold
	{
		get { return isBoldFlag; }
	}

	protected int weight;

	public int Weight
	{
		get { return weight; }
	}

	protected int flags;

	public int Flags
	{
		get { return flags; }
	}

	protected int xMin;

	public int XMin
	{
		get { return xMin; }
	}

	protected int yMin;

	public int YMin
	{
		get { return yMin; }
	}

	protected string notice;

	public string Notice
	{
		get { return notice; }
	}

	protected string version;

	public string Version
	{
		get { return version; }
	}

	protected int xMax;

	public int XMax
	{
		get { return xMax; }
	}

	protected int yMax;

	public int YMax
	{
		get { return yMax; }
	}

	protected int stemV;

	public int StemV
	{
		get { return stemV; }
	}

	protected int stemH;

	public int StemH
	{
		get { return stemH; }
	}

	protected int averageWidth;

	public int AverageWidth
	{
		get { return averageWidth; }
	}

	protected int maxWidth;

	public int MaxWidth
	{
		get { return maxWidth; }
	}

	protected int missingWidth;

	public int MissingWidth
	{
		get { return missingWidth; }
	}

	protected int unitsPerEm;

	public int UnitsPerEm
	{
		get { return unitsPerEm; }
	}

	/// <summary>
	/// Cache for Metrics; null until the first read.
	/// </summary>
	private XFontMetrics metrics;

	/// <summary>
	/// Protected so that only derived classes, which populate the fields, can create instances.
	/// </summary>
	protected FontDescriptor()
	{
	}

	public XFontMetrics Metrics
	{
		get
		{
			// Built only once, so fields changed after the first read are not reflected and
			// derived classes must set them before Metrics is used.
			if (this.metrics == null)
			{
				// Passes the family name, seven of the integer fields and three literal zeros;
				// ascent, descent, leading and the string fields other than familyName are not
				// used here.
				this.metrics = new XFontMetrics(familyName, xMax, stemH, averageWidth, maxWidth, yMax, stemV, unitsPerEm, 0, 0, 0);
			}
			return this.metrics;
		}
	}
}
