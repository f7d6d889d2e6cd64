/*
 * Static helpers turn System.Drawing values (lengths, colors, points, floats, and the GDI+ line
 * join, line cap, dash cap and wrap mode enums) into strings or scaled numbers, building the text
 * from strings returned by PdfNamedAction.b and numbers formatted by NumberFormatter. The class
 * keeps no state, and its private constructor leaves the static members as the only way in. Each
 * enum formatter switches on the value and keeps a single key for all its branches.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using LanvoDex.Actions;

internal class DrawingStringConverter
{
	/// <summary>
	/// Private, so no instance can be created.
	/// </summary>
	private DrawingStringConverter()
	{
	}
	
	internal static double FormatPixels(double value)
	{
		// The value is scaled by 96 before AngleFactory.aldd sees it; for example 0.5 is passed on
		// as 48.0 and 2 as 192.0.
		return AngleFactory.aldd(value*96d);
	}
	
	internal static string FormatColor(Color color)
	{
		// ToArgb packs alpha, red, green and blue into one int with alpha in the high byte, so
		// opaque red becomes 0xFFFF0000, which is -65536 as a signed int, before
		// NumberFormatter.asmk formats it after the key-15 prefix.
		return PdfNamedAction.b("",15)+NumberFormatter.asmk(color.ToArgb());
	}
	
	internal static string FormatPoint(PointF point)
	{
		int key=9;
		// The key-9 string is used as a composite format: X fills argument 0 and Y fills argument
		// 1, each already formatted by NumberFormatter.asmm.
		return string.Format(PdfNamedAction.b("",key), NumberFormatter.asmm(point.X), NumberFormatter.asmm(point.Y));
	}
	
	internal static string FormatFloat(float value)
	{
		return NumberFormatter.asmm(value);
	}
	
	internal static string FormatLineJoin(LineJoin lineJoin)
	{
		string result;
		int key=16;
		// Miter and MiterClipped share one branch, and any value not listed falls to default.
		switch (lineJoin)
		{
		case LineJoin.Bevel:
			result=PdfNamedAction.b("",key);
			break;
		case LineJoin.Round:
			result=PdfNamedAction.b("",key);
			break;
		case LineJoin.Miter:
		case LineJoin.MiterClipped:
			result=PdfNamedAction.b("",key);
			break;
		default:
			result=PdfNamedAction.b("",key);
			break;
		}
		return result;
	}
	
	internal static string FormatLineCap(LineCap lineCap)
	{
		string result;
		int key=1;
		// NoAnchor, DiamondAnchor, ArrowAnchor, Custom, Flat and AnchorMask all share one branch,
		// and unlisted values go to default.
		switch (lineCap)
		{
		case LineCap.SquareAnchor:
			result=PdfNamedAction.b("",key);
			break;
		case LineCap.NoAnchor:
		case LineCap.DiamondAnchor:
		case LineCap.ArrowAnchor:
		case LineCap.Custom:
		case LineCap.Flat:
		case LineCap.AnchorMask:
			result=PdfNamedAction.b("",key);
			break;
		case LineCap.RoundAnchor:
			result=PdfNamedAction.b("",key);
			break;
		case LineCap.Square:
			result=PdfNamedAction.b("",key);
			break;
		case LineCap.Round:
			result=PdfNamedAction.b("",key);
			break;
		case LineCap.Triangle:
			result=PdfNamedAction.b("",key);
			break;
		default:
			result=PdfNamedAction.b("",key);
			break;
		}
		return result;
	}
	
	internal static string FormatDashCap(DashCap dashCap)
	{
		string result;
		int key=16;
		switch (dashCap)
		{
		// Default is written first, but C# takes it only when no case label matches, so its
		// position changes nothing.
		default:
			result=PdfNamedAction.b("",key);
			break;
		case DashCap.Triangle:
			result=PdfNamedAction.b("",key);
			break;
		case DashCap.Round:
			result=PdfNamedAction.b("",key);
			break;
		case DashCap.Flat:
			result=PdfNamedAction.b("",key);
			break;
		}
		return result;
	}
	
	internal static string FormatWrapMode(WrapMode wrapMode)
	{
		string result;
		int key=18;
		switch (wrapMode)
		{
		case WrapMode.TileFlipX:
			result=PdfNamedAction.b("",key);
			break;
		case WrapMode.TileFlipXY:
			result=PdfNamedAction.b("",key);
			break;
		case WrapMode.TileFlipY:
			result=PdfNamedAction.b("",key);
			break;
		case WrapMode.Tile:
			result=PdfNamedAction.b("",key);
			break;
		case WrapMode.Clamp:
			result=PdfNamedAction.b("",key);
			break;
		default:
			result=PdfNamedAction.b("",key);
			break;
		}
		return result;
	}
}
