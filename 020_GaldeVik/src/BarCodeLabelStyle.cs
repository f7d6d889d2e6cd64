/*
 * Holds the settings for the text printed with a barcode: the text itself, whether it is shown,
 * its alignment, margin, colour and font. Margin is the only value that is checked. The full
 * constructor and the Margin setter both reject a negative number with an ArgumentException before
 * storing it. The shorter constructors fill in defaults through the full one, and the attribute
 * registers BarCodeLabelStyleConverter as the type's TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Drawing;

[TypeConverter(typeof(BarCodeLabelStyleConverter))]
internal class BarCodeLabelStyle
{
	public BarCodeLabelStyle Clone()
	{
		// The clone receives the same Font object, not a copy, so calling DisposeFont on either
		// instance disposes the font both of them use.
		return new BarCodeLabelStyle(text, showText, alignment, margin, textColor, textFont);
	}

	private Color textColor;

	private Font textFont;

	private float margin;

	private StringAlignment alignment;

	private string text;

	/// <summary>
	/// The defaults are: text shown, Near alignment, margin 1, black, and a generic sans-serif
	/// font. Apart from the text, the string-only overload differs only in font size.
	/// </summary>
	public BarCodeLabelStyle()
		: this("", true, StringAlignment.Near, 1f, Color.Black, new Font(FontFamily.GenericSansSerif, 8.123f))
	{
	}

	public BarCodeLabelStyle(string text)
		: this(text, true, StringAlignment.Near, 1f, Color.Black, new Font(FontFamily.GenericSansSerif, 8f))
	{
	}

	private bool showText = true;

	public BarCodeLabelStyle(string text, bool showText, StringAlignment alignment, float margin, Color textColor, Font textFont)
	{
		int num = 17;
		CheckNotNegative(margin, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("äëíóöúßçñÿáéàèÄËÍÓÖÚGÇÑÁÉÀÈ", num));
		this.text = text;
		this.showText = showText;
		this.alignment = alignment;
		this.margin = margin;
		this.textFont = textFont;
		this.textColor = textColor;
	}

	public bool ShowText
	{
		get
		{
			return showText;
		}
		set
		{
			showText = value;
		}
	}

	public Color TextColor
	{
		get
		{
			return textColor;
		}
		set
		{
			textColor = value;
		}
	}

	public Font TextFont
	{
		get
		{
			return textFont;
		}
		set
		{
			textFont = value;
		}
	}

	public float Margin
	{
		get
		{
			return margin;
		}
		set
		{
			int num = 16;
			CheckNotNegative(value, GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("äëíóöúßçñÿáéàèÄËÍÓÖÚGÇÑÁÉÀÈ", num));
			margin = value;
		}
	}

	public StringAlignment Alignment
	{
		get
		{
			return alignment;
		}
		set
		{
			alignment = value;
		}
	}

	public string Text
	{
		get
		{
			return text;
		}
		set
		{
			text = value;
		}
	}

	/// <summary>
	/// Zero passes, and only values below zero throw, so a margin of 0 is allowed.
	/// </summary>
	private void CheckNotNegative(float value, string message)
	{
		if (value < 0f)
		{
			throw new ArgumentException(message);
		}
	}

	public void DisposeFont()
	{
		// The null check lets this run on a style built with a null font. The field is not
		// cleared, so the style still refers to the disposed font afterwards.
		if (textFont != null)
		{
			textFont.Dispose();
		}
	}
}
