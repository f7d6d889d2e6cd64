/*
 * Pairs a rectangle with a string label. The constructor converts the rectangle from pixels to
 * points, while SetBounds stores its value without conversion.
 */
using System.Drawing;
using LanvoDex.Widget;
using LanvoDex.Graphics;

using Spire.License;
using LanvoDex.Annotations;
using LanvoDex.Texts;
using LanvoDex.Graphics.Fonts;

internal class PdfRegion
{
	private RectangleF _rectangle;
	private string _fileName;

	public PdfRegion(RectangleF r, string p)
	{
		this._rectangle = r;
		this._fileName = p;
		this.ConvertToPoints();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public RectangleF GetBounds()
	{
		return this._rectangle;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetBounds(RectangleF value)
	{
		this._rectangle = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetLabel()
	{
		return this._fileName;
	}

	/// <summary>
	/// Converts whatever rectangle is stored at the time of the call, so every extra call converts
	/// it again.
	/// </summary>
	internal void ConvertToPoints()
	{
		PdfUnitConvertor unitCovert = new PdfUnitConvertor();
		this._rectangle = unitCovert.ConvertFromPixels(this._rectangle, PdfGraphicsUnit.Point);
	}
}
