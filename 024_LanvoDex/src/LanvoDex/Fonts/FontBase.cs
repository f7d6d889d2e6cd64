/*
 * Base for PDF font resources. The constructor finds the font file by family and style and throws
 * if none is found. When not embedding, it stamps the requested style and name onto that file. It
 * then calls the subclass Initialize. Metrics are scaled from font units to units per 1000 em.
 * Create returns a Type1Font when not embedding and a TrueTypeFont when embedding.
 */
using System;
using System.Drawing;
using System.IO;

using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;
using LanvoDex.General.Paper.Drawing.Rendering.OpenTypeFont.Internal.Open;

namespace LanvoDex.Fonts
{
	internal abstract class FontBase : ResourceBase
	{
		protected string FamilyName;

		protected FontStyle Style;

		internal FontFile FileMetrics;

		protected string Alias;

		internal abstract string GetFamilyName();

		protected abstract void Initialize();

		internal abstract bool IsEmbedded();

		protected FontBase(DocumentHandle document, string familyName, FontStyle style, bool embed) : base(document)
		{
			this.FamilyName = familyName;
			this.Style = style;
			this.FileMetrics = FontFactory.Instance().FindFont(familyName, style, familyName);
			// A missing font throws whether or not embedding was asked for. An embedded font keeps
			// its file's own style and name.
			if (embed || this.FileMetrics == null)
			{
				if (this.FileMetrics == null)
				{
					throw new Exception(familyName + Convert.ToString(style));
				}
			}
			else
			{
				this.FileMetrics.SetStyle(style);
				this.FileMetrics.SetName(familyName);
			}
			// Initialize runs from the base constructor, before any derived constructor body has
			// assigned its fields.
			this.Initialize();
		}

		public virtual void WriteTo(Stream stream)
		{
		}

		public static FontBase Create(DocumentHandle document, string familyName, FontStyle style, bool embed)
		{
			if (!embed)
			{
				return new Type1Font(document, familyName, style);
			}
			return new TrueTypeFont(document, familyName, style);
		}

		protected int ToPoints(int value)
		{
			// Integer math truncates toward zero. With 2048 units per em, 1854 becomes 905.
			return value * 1000 / this.FileMetrics.UnitsPerEm();
		}

		public bool IsItalic()
		{
			// True only when italic is requested but the font file is not italic, so the style has
			// to be simulated. IsBold works the same way.
			return (this.Style & FontStyle.Italic) != FontStyle.Regular && (this.FileMetrics.Style() & FontStyle.Italic) == FontStyle.Regular;
		}

		public bool IsBold()
		{
			return (this.Style & FontStyle.Bold) != FontStyle.Regular && (this.FileMetrics.Style() & FontStyle.Bold) == FontStyle.Regular;
		}

		public string DisplayName()
		{
			return this.Alias;
		}

		public int Descent()
		{
			// The sign is flipped after scaling. At 2048 units per em, -434 scales to -211 and is
			// returned as 211.
			return -this.ToPoints(this.FileMetrics.Descent());
		}

		public int Ascent()
		{
			return this.ToPoints(this.FileMetrics.Ascent());
		}

		public int CapHeight()
		{
			return this.ToPoints(this.FileMetrics.CapHeight());
		}

		public int FontFlags()
		{
			// Bit 32 is always set. 64 is added for an italic file and 262144 for a bold one,
			// matching the PDF font descriptor flag bits.
			int num = 0;
			num |= 32;
			num |= (((this.FileMetrics.Style() & FontStyle.Italic) != FontStyle.Regular) ? 64 : 0);
			return num | (((this.FileMetrics.Style() & FontStyle.Bold) != FontStyle.Regular) ? 262144 : 0);
		}

		public RectangleF BoundingBox()
		{
			return new RectangleF((float)this.ToPoints(this.FileMetrics.XMin()), (float)this.ToPoints(this.FileMetrics.YMin()), (float)this.ToPoints(this.FileMetrics.XMax() - this.FileMetrics.XMin()), (float)this.ToPoints(this.FileMetrics.YMax() - this.FileMetrics.YMin()));
		}

		public float ItalicAngle()
		{
			return this.FileMetrics.ItalicAngle();
		}

		internal override PdfResourceType ResourceType()
		{
			return PdfResourceType.Font;
		}
	}
}
