/*
 * Converts between Pen2 and a GDI+ Pen in both directions, copying width, caps, line join, miter
 * limit, dash and alignment settings.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security;
using System.Web;
using System.Windows.Forms;
using Spire.License;

internal class PenConverter
{
	private PenConverter()
	{
	}

	/// <summary>
	/// The brush comes from BrushFactory and is disposed when the using block ends, after the Pen
	/// has been built from it.
	/// </summary>
	internal static Pen ToPen(Pen2 source)
	{
		using (Brush brush = BrushFactory.yfy(source.yhb()))
		{
			Pen pen = new Pen(brush);
			pen.Width = source.ygu();
			pen.StartCap = source.ygx();
			pen.EndCap = source.ygy();
			pen.LineJoin = source.ygz();
			pen.MiterLimit = source.yhc();
			pen.DashOffset = source.ygw();
			pen.DashCap = source.yhd();
			pen.Alignment = source.ygv();
			pen.DashStyle = source.yhe();
			// A dash pattern is copied only for a Custom dash style, and the compound array only
			// when it has entries and the alignment is not Inset.
			if (source.yhe() == DashStyle.Custom)
			{
				pen.DashPattern = source.yhf();
			}
			if (source.yhg().Length > 0 && pen.Alignment != PenAlignment.Inset)
			{
				pen.CompoundArray = source.yhg();
			}
			return pen;
		}
	}

	internal static Pen2 FromPen(Pen pen)
	{
		Pen2 result = new Pen2(pen.Color);
		result.ygw(pen.Width);
		result.ygu(pen.StartCap);
		result.ygx(pen.EndCap);
		result.ygu(pen.LineJoin);
		result.ygu(pen.MiterLimit);
		result.ygx(pen.DashOffset);
		result.ygu(pen.DashCap);
		result.ygu(pen.Alignment);
		result.ygu(pen.DashStyle);
		// FromPen applies the same two conditions, reading the dash style and alignment back from
		// the result.
		if (result.yhe() == DashStyle.Custom)
		{
			result.ygx(pen.DashPattern);
		}
		if (pen.CompoundArray.Length > 0 && result.ygv() != PenAlignment.Inset)
		{
			result.ygu(pen.CompoundArray);
		}
		return result;
	}
}
