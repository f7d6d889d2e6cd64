using System;

using LanvoDex.Actions;
using LanvoDex.Graphics;

internal class PdfButtonField : PdfField
{
	private PdfRGBColor fBorderColor = new PdfRGBColor((byte)0, (byte)0, (byte)0);
	private PdfRGBColor fBackColor = new PdfRGBColor((byte)255, (byte)255, (byte)255);
	private string fCaption = String.Empty;
	private PdfDictionary fW = new PdfDictionary();

	/// <summary>
	/// Gets the stroke color.
	/// </summary>        
	public PdfRGBColor StrokeColor
	{
		get
		{
			return this.fBorderColor;
		}
	}

	/// <summary>
	/// Sets the stroke color.
	/// </summary>        
	public void SetStrokeColor(PdfRGBColor value)
	{
		int key = 0;
		if (this.fBorderColor != value)
		{
			this.fBorderColor = value;
			this.fW.SetProperty(PdfNamedAction.DecryptString("", key), this.fBorderColor.ToRgb());
		}
	}

	/// <summary>
	/// Gets the fill color.
	/// </summary>        
	public PdfRGBColor FillColor
	{		
		get
		{
			return this.fBackColor;
		}
	}

	/// <summary>
	/// Sets the fill color.
	/// </summary>        
	public void SetFillColor(PdfRGBColor value)
	{
		int key = 16;
		if (this.fBackColor != value)
		{
			this.fBackColor = value;
			if (this.fBackColor.Alpha != 0)
			{
				this.fW.SetProperty(PdfNamedAction.DecryptString("", key), this.fBackColor.ToRgb());
			}
			else
			{
				this.fW.SetProperty(PdfNamedAction.DecryptString("", key), new PdfArray(new float[3]));
				this.fW.MarkDirty(PdfNamedAction.DecryptString("", key));
			}
		}
	}

	/// <summary>
	/// Gets the font name.
	/// </summary>
	public string FontName
	{
		get
		{
			return this.fCaption;
		}
	}

	/// <summary>
	/// Sets the font name.
	/// </summary>
	public void SetFontName(string value)
	{
		int key = 19;
		if (this.fCaption != value)
		{
			this.fCaption = value;
			this.fW.SetString(PdfNamedAction.DecryptString("", key), this.fCaption);
		}
	}

	/// <summary>
	/// Widget dictionary of the form field.
	/// </summary>
	PdfObject PdfField.Widget
	{
		get
		{
			return this.fW;
		}
	}

	public PdfButtonField()
	{
		int key = 10;
		fW.SetProperty(PdfNamedAction.DecryptString("", key), this.fBorderColor.ToRgb());
		fW.SetProperty(PdfNamedAction.DecryptString("", key), this.fBackColor.ToRgb());
	}
}
