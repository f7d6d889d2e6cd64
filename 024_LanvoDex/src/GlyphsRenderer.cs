/*
 * Holds the state for drawing an XPS fixed page onto a PDF page: the target page and its canvas, a
 * unit converter and a cache of ICC color spaces. Accessors expose the canvas and the font
 * collection shared by all documents.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Text;
using LanvoDex;
using LanvoDex.ColorSpace;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Graphics;

internal partial class GlyphsRenderer : IDisposable {
	#region Fields
	private PdfCanvas pdfCanvas;

	private PdfPageBase page;

	private FixedPage fixedPage;
	private PdfUnitConvertor unitConvertor;
	private sprᾒ renderContext;
	private bool flag;
	private char[] separators = new char[] { ',' };

	private ContextTransform transform;
	private Canvas currentCanvas;
	/// <summary>
	/// Starts empty and is keyed by color profile, so each profile can map to one PDF color space.
	/// </summary>
	private Dictionary<ColorProfileKey, PdfICCColorSpace> iccColorSpaces;
	private int counter;
	private bool option;

	public GlyphsRenderer(PdfPageBase page, sprᾒ renderContext, FixedPage fixedPage, bool option)
	{
		// Only the page is checked, so fixedPage and renderContext may be null.
		if (page == null)
		{
			throw new ArgumentNullException("page");
		}
		this.fixedPage = fixedPage;
		this.page = page;
		// GetCanvas returns this reference, captured once here, rather than reading page.Canvas
		// again.
		this.pdfCanvas = page.Canvas;
		this.unitConvertor = new PdfUnitConvertor();
		this.renderContext = renderContext;
		this.iccColorSpaces = new Dictionary<ColorProfileKey, PdfICCColorSpace>();
		this.option = option;
	}
	#endregion
	#region PrivateProperties
	internal PdfCanvas GetCanvas()
	{
		return this.pdfCanvas;
	}

	internal PrivateFontCollection GetPrivateFonts()
	{
		// This is a static collection, so every renderer gets the same instance.
		return PdfDocumentBase.PrivateFonts;
	}

	#endregion
}
