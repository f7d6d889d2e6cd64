/*
 * Holds one RGB fill color, plus optionally the complex color it was built from, and writes that
 * color to a content stream only when it differs from the brush applied before. The complex-color
 * constructor maps each color kind onto a PdfRGBColor, mostly by casting components to byte. Each
 * MonitorChanges overload compares against the previous brush and emits through a different writer
 * call, returning true only when it wrote an operator. ResetChanges restores a black RGB fill when
 * a different brush kind takes over.
 */
using System;
using LanvoDex.ColorSpace;
using LanvoDex.Graphics;

namespace LanvoDex.Graphics
{
	/// <summary>
	/// Represents the brush used to fill the graphics path.
	/// </summary>
	public sealed class PdfSolidBrush : PdfBrush
	{
		#region Fields
		private float m_clr = 0f;
		/// <summary>
		/// The color every writer call emits; set by the constructors and the Color setter.
		/// </summary>
		private PdfRGBColor m_color;
		private float m_patternDescent;
		private bool[] iscomponents;
		private int[] KncomponentAvailable;
		private float[] components;
		private string patternname;
		/// <summary>
		/// Compared against the current color space in MonitorChanges to decide whether the
		/// previous brush needs rewriting.
		/// </summary>
		private PdfColorSpace cs;
		/// <summary>
		/// When true, the Color setter throws instead of replacing m_color.
		/// </summary>
		private bool isimmutable;

		/// <summary>
		/// The complex color passed to the constructor, kept alongside its RGB mapping and exposed
		/// through Colorspaces.
		/// </summary>
		private LanvoDex.ColorSpace.PdfComplexColor m_cs;
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfSolidBrush"/> class.
		/// </summary>
		/// <param name="color">The color of the brush.</param>
		public PdfSolidBrush(PdfRGBColor color)
		{

			this.m_color = color;

		}
		/// <summary>
		/// Chooses the mapping by the runtime type of color. Casting a component to byte drops its
		/// fraction, so 127.9 becomes 127.
		/// </summary>
		public PdfSolidBrush(LanvoDex.ColorSpace.PdfComplexColor color)
		{
			string namedref;
			this.m_cs = color;
			if (color is PdfCalRGBColor)
			{
				PdfCalRGBColor crgb = (PdfCalRGBColor)color;
				this.m_color = new PdfRGBColor((byte)crgb.Red, (byte)crgb.Green, (byte)crgb.Blue);
			}
			else if (color is PdfCalGrayColor)
			{
				PdfCalGrayColor cgray = (PdfCalGrayColor)color;
				// A gray color builds a single-value RGB color and also keeps the unrounded gray
				// in Gray, so a gray of 64.5 gives byte 64 and Gray 64.5.
				m_color = new PdfRGBColor((byte)cgray.Gray);
				m_color.Gray = Convert.ToSingle(cgray.Gray);
			}
			else if (color is PdfLabColor)
			{
				PdfLabColor lc = (PdfLabColor)color;
				this.m_color = new PdfRGBColor((byte)lc.Lightness, (byte)lc.AxisA, (byte)lc.AxisB);
			}
			else if (color is LanvoDex.ColorSpace.PdfICCColor)
			{
				LanvoDex.ColorSpace.PdfICCColor icc = (LanvoDex.ColorSpace.PdfICCColor)color;
				// An ICC color is mapped according to its alternate color space, and
				// ColorComponents must hold as many entries as that branch reads.
				if (icc.ColorSpaces.AlternateColorSpace is PdfCalGrayColorSpace)
				{
					m_color = new PdfRGBColor((byte)icc.ColorComponents[0]);
					m_color.Gray = Convert.ToSingle(icc.ColorComponents[0]);
				}
				else if (icc.ColorSpaces.AlternateColorSpace is PdfCalRGBColorSpace)
				{
					m_color = new PdfRGBColor((byte)icc.ColorComponents[0], (byte)icc.ColorComponents[1], (byte)icc.ColorComponents[2]);
				}
				else if (icc.ColorSpaces.AlternateColorSpace is PdfLabColorSpace)
				{
					m_color = new PdfRGBColor((byte)icc.ColorComponents[0], (byte)icc.ColorComponents[1], (byte)icc.ColorComponents[2]);
				}
				else if (icc.ColorSpaces.AlternateColorSpace is PdfDeviceColorSpace)
				{
					PdfDeviceColorSpace ds = ((PdfDeviceColorSpace)(icc.ColorSpaces.AlternateColorSpace));
					// The device type's enum name selects the case. "RGB" reads three components
					// and "Gray" reads one. Any other name uses the four-float constructor, so it
					// needs four components.
					namedref = ds.DeviceColorSpaceType.ToString();
					switch (namedref)
					{
						case "RGB":
							m_color = new PdfRGBColor((byte)icc.ColorComponents[0], (byte)icc.ColorComponents[1], (byte)icc.ColorComponents[2]);
							break;
						case "Gray":
							m_color = new PdfRGBColor((byte)icc.ColorComponents[0]);
							m_color.Gray = Convert.ToSingle(icc.ColorComponents[0]);
							break;
						default:
							m_color = new PdfRGBColor((float)icc.ColorComponents[0], (float)icc.ColorComponents[1], (float)icc.ColorComponents[2], (float)icc.ColorComponents[3]);
							break;


					}
				}
				else
				{
					// Any other alternate space reads the first three components as RGB bytes.
					m_color = new PdfRGBColor((byte)icc.ColorComponents[0], (byte)icc.ColorComponents[1], (byte)icc.ColorComponents[2]);
				}
			}
			else if (color is PdfSeparationColor)
			{
				PdfSeparationColor sep = (PdfSeparationColor)color;
				// A separation color writes only its tint into Gray; the other parts of m_color
				// keep whatever value they already had.
				this.m_color.Gray = (float)sep.Tint;
			}
			else if (color is PdfKnownColor)
			{
				PdfKnownColor known = (PdfKnownColor)color;
				// A known color stores its selected index in the green byte rather than producing
				// a true color.
				this.m_color.GreenByte = (byte)known.SelectColorIndex;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfSolidBrush"/> class.
		/// </summary>
		/// <param name="color">The color.</param>
		/// <param name="immutable">if set to <c>true</c> the color is immutable.</param>
		internal PdfSolidBrush(PdfRGBColor color, bool immutable)
			: this(color)
		{
			// Chains to the public constructor first, so the color is set before the immutability
			// flag.
			this.isimmutable = immutable;
		}

		/// <summary>
		/// A parameterless brush defaults to black (0, 0, 0).
		/// </summary>
		private PdfSolidBrush()
			: this(new PdfRGBColor((byte)0, (byte)0, (byte)0))
		{
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the color of the brush.
		/// </summary>
		/// <value>The color of the brush.</value>
		public PdfRGBColor Color
		{
			get
			{

				return this.m_color;
			}
			set
			{
				if (this.isimmutable == true)
				{
					// The same text is passed as both the message and the parameter name.
					throw new ArgumentException("PdfSolidBrush_TryingToChangeImmutable", "PdfSolidBrush_TryingToChangeImmutable");
				}

				this.m_color = value;
			}


		}
		internal LanvoDex.ColorSpace.PdfComplexColor Colorspaces
		{
			get { return m_cs; }
			set { m_cs = value; }
		}
		#endregion

		#region Methods

		/// <summary>
		/// This fill variant takes one of four paths. With no previous brush it always writes the
		/// fill color. With the same instance it writes nothing. With a non-solid previous brush it
		/// resets that brush, then writes. With a solid one it writes only when the color or color
		/// space differs.
		/// </summary>
		internal override bool MonitorChanges(PdfBrush brush, PdfStreamWriter streamWriter, PdfCanvas.ResourceLookup getResources, bool saveChanges, PdfColorSpace currentColorSpace)
		{
			bool result = false;

			PdfSolidBrush currentBrush = brush as PdfSolidBrush;

			if (streamWriter == null)
				throw new ArgumentNullException("streamWriter");
			if (getResources == null)
				throw new ArgumentNullException("getResources");

			if (brush == null)
			{
				streamWriter.SetFillColor(this.m_color, currentColorSpace, false);
				result = true;
			}
			else
			{
				if (this == brush)
					return false;

				if (currentBrush == null)
				{
					brush.ResetChanges(streamWriter);
					streamWriter.SetFillColor(this.m_color, currentColorSpace, false);
					result = true;
				}
				else if (currentBrush.Color != Color || currentBrush.cs != currentColorSpace)
				{
					result = true;
					streamWriter.SetFillColor(this.m_color, currentColorSpace, false);
				}
			}

			return result;
		}
		/// <summary>
		/// This variant follows the same decision paths, but its no-previous and changed paths emit
		/// through SetStrokeColor.
		/// </summary>
		internal override bool MonitorChanges(PdfBrush brush, PdfStreamWriter streamWriter, PdfCanvas.ResourceLookup getResources, bool saveChanges, PdfColorSpace currentColorSpace, Boolean check)

		{
			bool result = false;

			PdfSolidBrush currentBrush = brush as PdfSolidBrush;

			if (streamWriter == null)
				throw new ArgumentNullException("streamWriter");
			if (getResources == null)
				throw new ArgumentNullException("getResources");

			if (brush == null)
			{
				streamWriter.SetStrokeColor(this.m_color, currentColorSpace, false, false);
				result = true;
			}
			else
			{
				if (this == brush)
					return false;

				if (currentBrush == null)
				{
					brush.ResetChanges(streamWriter);
					streamWriter.SetFillColor(this.m_color, currentColorSpace, false);
					result = true;
				}
				else if (currentBrush.Color != Color || currentBrush.cs != currentColorSpace)
				{
					result = true;
					streamWriter.SetStrokeColor(this.m_color, currentColorSpace, false, false);
				}
			}

			return result;
		}
		/// <summary>
		/// This variant follows the same decision paths, but its no-previous and changed paths emit
		/// through SetColorWithAlpha with every flag false.
		/// </summary>
		internal override bool MonitorChanges(PdfBrush brush, PdfStreamWriter streamWriter, PdfCanvas.ResourceLookup getResources, bool saveChanges, PdfColorSpace currentColorSpace, Boolean check, Boolean iccbased)

		{
			bool result = false;

			PdfSolidBrush currentBrush = brush as PdfSolidBrush;

			if (streamWriter == null)
				throw new ArgumentNullException("streamWriter");
			if (getResources == null)
				throw new ArgumentNullException("getResources");

			if (brush == null)
			{
				streamWriter.SetColorWithAlpha(this.m_color, currentColorSpace, false, false, false);
				result = true;
			}
			else
			{
				if (this == brush)
					return false;

				if (currentBrush == null)
				{
					brush.ResetChanges(streamWriter);
					streamWriter.SetFillColor(this.m_color, currentColorSpace, false);
					result = true;
				}
				else if (currentBrush.Color != Color || currentBrush.cs != currentColorSpace)
				{
					result = true;
					streamWriter.SetColorWithAlpha(this.m_color, currentColorSpace, false, false, false);
				}
			}

			return result;
		}
		/// <summary>
		/// This variant follows the same decision paths, but its no-previous and changed paths emit
		/// through SetColorWithFlags with every flag false.
		/// </summary>
		internal override bool MonitorChanges(PdfBrush brush, PdfStreamWriter streamWriter, PdfCanvas.ResourceLookup getResources, bool saveChanges, PdfColorSpace currentColorSpace, Boolean check, Boolean iccbased, Boolean indexed)

		{
			bool result = false;

			PdfSolidBrush currentBrush = brush as PdfSolidBrush;

			if (streamWriter == null)
				throw new ArgumentNullException("streamWriter");
			if (getResources == null)
				throw new ArgumentNullException("getResources");

			if (brush == null)
			{
				streamWriter.SetColorWithFlags(this.m_color, currentColorSpace, false, false, false, false);
				result = true;
			}
			else
			{
				if (this == brush)
					return false;

				if (currentBrush == null)
				{
					brush.ResetChanges(streamWriter);
					streamWriter.SetFillColor(this.m_color, currentColorSpace, false);
					result = true;
				}
				else if (currentBrush.Color != Color || currentBrush.cs != currentColorSpace)
				{
					result = true;
					streamWriter.SetColorWithFlags(this.m_color, currentColorSpace, false, false, false, false);
				}
			}

			return result;
		}
		/// <summary>
		/// Called by a following brush of another kind, so the stream's fill returns to black RGB
		/// before that brush writes its own state.
		/// </summary>
		internal override void ResetChanges(PdfStreamWriter streamWriter)
		{
			streamWriter.SetFillColor(new PdfRGBColor((byte)0, (byte)0, (byte)0), PdfColorSpace.RGB, false);
		}
		public override PdfBrush Clone()
		{

			// MemberwiseClone copies fields shallowly. The clone shares the same m_cs object and
			// keeps the original's immutability flag.
			return MemberwiseClone() as PdfSolidBrush;
		}

		#endregion
	}
}
