/*
 * Wraps a CellFillStyle and exposes colors, opacity, picture data and solidity, with each getter
 * and setter branching on the current fill kind. Getters return defaults such as white, full
 * opacity, an empty label or None when the current kind lacks the requested part. Some setters
 * change the kind first, so assigning image data or applying a gradient replaces whatever fill was
 * there before.
 */
using System;
using MellaRio.Core.Converter.Spreadsheet.XLS.FileFormat;
using MellaRio.Core.Spreadsheet;
using System.Drawing;
using MellaRio.Core.Converter.Office.DrawingML;
using MellaRio.Core.Converter.Official;
using MellaRio.Core.Converter.Office.OMath;
using MellaRio.Core.Converter.Spreadsheet.XLS;
using MellaRio.Core.Converter.Office.Chart;
using MellaRio.Core.Converter.Office.Common;
using MellaRio.Core.Converter.Spreadsheet.XLS.Record;
using MellaRio.Core.Converter.Office.CtrlProp;
using System.Runtime.CompilerServices;
using MellaRio.Core.Converter.Office.Security;
using MellaRio.Core.Converter.Office.DrawingML.Diagram;
using MellaRio.Core.Converter.Spreadsheet.NonStandard;

internal partial class FillFormat3
{
	private CellFillStyle fillStyle;

	internal FillFormat3(CellFillStyle style)
	{
		fillStyle = style;
	}

	/// <summary>
	/// Reads the solid color or the pattern's foreground; other kinds, and colors that
	/// ByteValidator reports as empty, give white.
	/// </summary>
	public Color ForeColor
	{
		get
		{
			Color result = Color.White;
			if (fillStyle.GetFillKind() == FillKind.Solid)
			{
				result = fillStyle.GetSolidFill().GetColor();
			}
			else if (fillStyle.GetFillKind() == FillKind.Pattern)
			{
				result = fillStyle.GetPatternFill().GetForeColor();
			}
			if (ByteValidator.IsEmpty(result))
			{
				result = Color.White;
			}
			return result;
		}
		set
		{
			if (fillStyle.GetFillKind() == FillKind.Solid)
			{
				fillStyle.GetSolidFill().SetColor(value);
			}
			else if (fillStyle.GetFillKind() == FillKind.Pattern)
			{
				fillStyle.GetPatternFill().SetForeColor(value);
			}
			else if (fillStyle.GetFillKind() == FillKind.Automatic || fillStyle.GetFillKind() == FillKind.None)
			{
				fillStyle.SetFillKind(FillKind.Solid);
				fillStyle.GetSolidFill().SetColor(value);
			}
		}
	}

	/// <summary>
	/// Transparency is one minus opacity rounded to two places, so an opacity of 0.333 reads as
	/// 0.67.
	/// </summary>
	public double Transparency
	{
		get
		{
			return Math.Round(1.0 - Opacity(), 2);
		}
		set
		{
			Opacity(1.0 - value);
		}
	}

	/// <summary>
	/// Opacity is one minus the transparency of the solid, picture or pattern part; other kinds
	/// read 1.0 and ignore writes.
	/// </summary>
	internal double Opacity
	{
		get
		{
			double result = 1.0;
			if (fillStyle.GetFillKind() == FillKind.Solid)
			{
				result = 1.0 - fillStyle.GetSolidFill().GetTransparency();
			}
			else if (fillStyle.GetFillKind() == FillKind.Picture)
			{
				result = 1.0 - fillStyle.GetPictureFill().GetTransparency();
			}
			else if (fillStyle.GetFillKind() == FillKind.Pattern)
			{
				result = 1.0 - fillStyle.GetPatternFill().GetTransparency();
			}
			return result;
		}
		set
		{
			if (fillStyle.GetFillKind() == FillKind.Solid)
			{
				fillStyle.GetSolidFill().SetTransparency(1.0 - value);
			}
			else if (fillStyle.GetFillKind() == FillKind.Picture)
			{
				fillStyle.GetPictureFill().SetTransparency(1.0 - value);
			}
			else if (fillStyle.GetFillKind() == FillKind.Pattern)
			{
				fillStyle.GetPatternFill().SetTransparency(1.0 - value);
			}
		}
	}

	/// <summary>
	/// Only pattern fills carry a background color; other kinds read white and ignore writes.
	/// </summary>
	public Color BackColor
	{
		get
		{
			Color result = Color.White;
			if (fillStyle.GetFillKind() == FillKind.Pattern)
			{
				result = fillStyle.GetPatternFill().GetBackColor();
			}
			if (ByteValidator.IsEmpty(result))
			{
				result = Color.White;
			}
			return result;
		}
		set
		{
			if (fillStyle.GetFillKind() == FillKind.Pattern)
			{
				fillStyle.GetPatternFill().SetBackColor(value);
			}
		}
	}

	public byte[] ImageData
	{
		get
		{
			FillKind kind = fillStyle.GetFillKind();
			if (kind == FillKind.Picture)
			{
				return fillStyle.GetPictureFill().GetImageData();
			}
			return null;
		}
		// Switches the fill to picture before storing the bytes, so any other kind of fill is
		// replaced.
		set
		{
			fillStyle.SetFillKind(FillKind.Picture);
			fillStyle.GetPictureFill().SetImageData(value);
		}
	}

	internal string Label
	{
		get
		{
			if (fillStyle.GetFillKind() == FillKind.Picture)
			{
				return fillStyle.GetPictureFill().Label;
			}
			return "";
		}
		set
		{
			if (fillStyle.GetFillKind() == FillKind.Picture)
			{
				fillStyle.GetPictureFill().Label = value;
			}
		}
	}

	/// <summary>
	/// Switches the fill to gradient and passes the color, shade, options and variant on to the
	/// gradient part.
	/// </summary>
	public void ApplyFill(Color color, double shade, FillOptions options, int variant)
	{
		fillStyle.SetFillKind(FillKind.Gradient);
		fillStyle.GetGradientFill().Apply(color, shade, options, variant);
	}

	public FormatKind2 Layout
	{
		get
		{
			FormatKind2 result = FormatKind2.Default;
			if (fillStyle.GetFillKind() == FillKind.Picture)
			{
				result = fillStyle.GetPictureFill().GetLayout();
			}
			return result;
		}
	}

	internal GradientStops Gradient
	{
		get
		{
			if (fillStyle.GetFillKind() == FillKind.Picture)
			{
				return fillStyle.GetPictureFill().Gradient;
			}
			return GradientStops.None;
		}
		set
		{
			if (fillStyle.GetFillKind() == FillKind.Picture)
			{
				fillStyle.GetPictureFill().Gradient = value;
			}
		}
	}

	/// <summary>
	/// None reads false, and the solid, gradient, picture and pattern kinds read true. Any other
	/// kind reads true unless the owner is a BorderSettings whose node kind is Border.
	/// </summary>
	public bool IsSolid
	{
		get
		{
			bool result = true;
			if (fillStyle.GetOwner() != null && fillStyle.GetOwner() is BorderSettings && ((BorderSettings)fillStyle.GetOwner()).GetNodeKind() == NodeKind2.Border)
			{
				result = false;
			}
			switch (fillStyle.GetFillKind())
			{
			case FillKind.None:
				return false;
			case FillKind.Solid:
			case FillKind.Gradient:
			case FillKind.Picture:
			case FillKind.Pattern:
				return true;
			default:
				return result;
			}
		}
		set
		{
			// Turning on only changes None to Automatic and keeps any other kind; turning off sets
			// None.
			if (value)
			{
				if (fillStyle.GetFillKind() == FillKind.None)
				{
					fillStyle.SetFillKind(FillKind.Automatic);
				}
			}
			else
			{
				fillStyle.SetFillKind(FillKind.None);
			}
		}
	}
}
