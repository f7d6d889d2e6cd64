/*
 * Wraps a System.Drawing.Color, exposing its channels as bytes and the raw value as a boxed
 * object. The boxed setter casts, so it needs a boxed Color.
 */
using System.Drawing;
using System.Runtime.CompilerServices;

internal class PdfColor : IColor
{
	private Color color;

	[SpecialName]
	public byte Red()
	{
		return color.R;
	}

	[SpecialName]
	public byte Green()
	{
		return color.G;
	}

	[SpecialName]
	public byte Blue()
	{
		return color.B;
	}

	[SpecialName]
	public object GetBoxedColor()
	{
		return color;
	}

	[SpecialName]
	public void SetBoxedColor(object value)
	{
		color = (Color)value;
	}

	[SpecialName]
	public byte Alpha()
	{
		return color.A;
	}

	[SpecialName]
	public void SetAlpha(byte alpha)
	{
		color = Color.FromArgb((int)alpha, color);
	}

	/// <summary>
	/// Rebuilds the copy from its RGB bytes and then applies alpha, so the copy carries the same
	/// ARGB value.
	/// </summary>
	public IColor CloneColor()
	{
		PdfColor pdfColor = new PdfColor(Red(), Green(), Blue());
		pdfColor.SetAlpha(Alpha());
		return pdfColor;
	}

	public PdfColor(byte red, byte green, byte blue)
	{
		color = Color.FromArgb((int)red, (int)green, (int)blue);
	}

	public PdfColor(Color value)
	{
		color = value;
	}

	public PdfColor()
	{
		color = Color.Empty;
	}
}
