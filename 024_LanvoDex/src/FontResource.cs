/*
 * Font resource base class that wraps a font file obtained from a factory and exposes its metrics
 * scaled to a 1000-unit space. The constructor resolves the file, sets its style and name when not
 * embedding, and then calls the derived Initialize. Create chooses the embedded subclass or the
 * standard one from the embed flag.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal abstract class FontResource : DocumentResource
{
	protected string FontName;

	protected FontStyle Style;

	internal ActionContext FontFile;

	protected string PostScriptName;

	internal abstract string GetFamilyName();

	protected abstract void Initialize();

	internal abstract bool IsSymbolic { get; }

	protected FontResource(DocumentContext2 context, string name, FontStyle style, bool embed)
		: base(context)
	{
		FontName = name;
		Style = style;
		FontFile = FontFactory2.ᜂ().ᜀ(name, style, name);
		// A missing font file is an error; otherwise, when not embedding, the file is given the
		// requested style and name.
		if (embed || FontFile == null)
		{
			if (FontFile == null)
			{
				throw new Exception(name + Convert.ToString(style));
			}
		}
		else
		{
			FontFile.ᜀ(style);
			FontFile.ᜀ(name);
		}
		// Initialize is called from the base constructor, so overrides run before any derived
		// constructor body and cannot rely on fields that body sets.
		Initialize();
	}

	public virtual void WriteTo(System.IO.Stream stream)
	{
	}

	public static FontResource Create(DocumentContext2 context, string name, FontStyle style, bool embed)
	{
		if (embed)
		{
			return new EncodedFontWriter(context, name, style);
		}
		return new StandardFontResource(context, name, style);
	}

	protected int ScaleToThousandths(int value)
	{
		// Integer division truncates; for example, 1638 with a divisor of 2048 gives 1638000 /
		// 2048 = 799.
		return ((value * 1000) / FontFile.ᜆ());
	}

	public bool IsItalicSynthesized
	{
		get
		{
			if ((Style & FontStyle.Italic) != 0)
			{
				// Italic is synthesized only when it was requested but the font file itself lacks
				// it.
				return (FontFile.ᜤ() & FontStyle.Italic) == 0;
			}
			return false;
		}
	}

	public bool IsBoldSynthesized
	{
		get
		{
			if ((Style & FontStyle.Bold) != 0)
			{
				return (FontFile.ᜤ() & FontStyle.Bold) == 0;
			}
			return false;
		}
	}

	public string Name
	{
		get
		{
			return PostScriptName;
		}
	}

	public int Descent
	{
		get
		{
			// The scaled value is negated, so a positive value from the file becomes a negative
			// descent.
			return -this.ScaleToThousandths(FontFile.ᜍ());
		}
	}

	public int Leading
	{
		get
		{
			return this.ScaleToThousandths(FontFile.mqk());
		}
	}

	public int Ascent
	{
		get
		{
			return this.ScaleToThousandths(FontFile.ᜊ());
		}
	}

	public int DescriptorFlags
	{
		get
		{
			int num = 0;
			// These are PDF font descriptor bits: 32 is always set, 64 marks italic and 262144
			// marks bold, each taken from the file's own style.
			num |= 32;
			num |= ((FontFile.ᜤ() & FontStyle.Italic) != 0 ? 64 : 0);
			return (num | ((FontFile.ᜤ() & FontStyle.Bold) != 0 ? 262144 : 0));
		}
	}

	public RectangleF BoundingBox
	{
		get
		{
			// Width and height are differences of the file's extents, subtracted first and then
			// scaled.
			return new RectangleF((float)this.ScaleToThousandths(FontFile.mqp()), (float)this.ScaleToThousandths(FontFile.mqq()), (float)this.ScaleToThousandths(FontFile.mqr() - FontFile.mqp()), (float)this.ScaleToThousandths(FontFile.mqs() - FontFile.mqq()));
		}
	}

	public float ItalicAngle
	{
		get
		{
			return FontFile.ᜂ();
		}
	}

	internal override LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType ResourceType
	{
		get
		{
			return LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType.Font;
		}
	}
}
