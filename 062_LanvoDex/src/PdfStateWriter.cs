/*
 * Writes one path element: the path data is built by PathWriter or PathWriter2, then pen settings,
 * transform, previous geometry and child elements for brush and pen are added under it.
 * WriteActionChain leaves the element it opens unclosed, and FinishStream ends one element, so the
 * two are called in that order. Nested child elements are opened and closed inside the helpers.
 */
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Text;
using LanvoDex.Collections;
using LanvoDex.Tables;
using System.Drawing.Imaging;
using LanvoDex.Exporting.XPS.Schema;

internal class PdfStateWriter
{
    /// <summary>
    /// Returns false and writes nothing when the path data is empty and the style is not a
    /// GradientBrush. Otherwise it opens the element and returns true.
    /// </summary>
    internal static bool WriteActionChain(XpsPartWriter writer, XpsConverterBase converter, PsPath path, bool useDefaultWriter)
	{
		string text;
		if (useDefaultWriter)
		{
			PathWriter pathWriter = new PathWriter();
			text = pathWriter.BuildPath(path, false);
		}
		else
		{
			PathWriter2 pathWriter2 = new PathWriter2();
			text = pathWriter2.BuildPath(path);
		}
		// This check runs before StartElement. A false result therefore leaves nothing open for
		// FinishStream to close.
		if (!CommonUtils.IsNotNullOrEmpty(text))
		{
			if (path.Style() == null || !(path.Style() is GradientBrush))
			{
				return false;
			}
			// Empty geometry is kept only for a gradient brush, using a fixed string as the path
			// data.
			text = "CS";
		}
		writer.StartElement("CS");
		if (path.Options() != null)
		{
			writer.WriteAttribute("CS", PdfValueFormatter.FormatFloat(path.Options().Width()));
			writer.WriteAttribute("CS", PdfValueFormatter.FormatLineJoin(path.Options().Join()));
			// The miter limit is written only for the two miter joins, since other joins do not
			// use it.
			if (path.Options().Join() == LineJoin.Miter || path.Options().Join() == LineJoin.MiterClipped)
			{
				writer.WriteAttribute("CS", path.Options().MiterLimit());
			}
			writer.WriteAttribute("CS", PdfValueFormatter.FormatLineCap(path.Options().StartCap()));
			writer.WriteAttribute("CS", PdfValueFormatter.FormatLineCap(path.Options().EndCap()));
			// Offset, dash cap and pattern are skipped for solid lines. This leaves
			// FormatDashArray unused for them.
			if (path.Options().Dashing() != DashStyle.Solid)
			{
				writer.WriteAttribute("CS", path.Options().DashOffset());
				writer.WriteAttribute("CS", PdfValueFormatter.FormatDashCap(path.Options().DashEnd()));
				writer.WriteAttribute("CS", FormatDashArray(path.Options().DashPattern()));
			}
		}
		if (TransformMatrix.NotEquals(path.Owner(), null))
		{
			writer.WriteAttribute("CS", path.Owner());
		}
		writer.WriteAttribute("CS", text);
		// The previous path is built with the same builder choice as the main text, so both use
		// one syntax.
		if (path.Previous() != null)
		{
			if (!useDefaultWriter)
			{
				PathWriter2 previousWriter2 = new PathWriter2();
				writer.WriteAttribute("CS", previousWriter2.BuildPath(path.Previous()));
			}
			else
			{
				PathWriter previousWriter = new PathWriter();
				writer.WriteAttribute("CS", previousWriter.BuildPath(path.Previous(), false));
			}
		}
		if (path.Style() != null)
		{
			WriteRenderAction(writer, converter, path.Style());
		}
		if (path.Options() != null)
		{
			WriteLinkAction(writer, converter, path.Options());
		}
		return true;
	}

	internal static void FinishStream(XmlStreamWriter writer)
	{
        writer.EndElement();
	}

	/// <summary>
	/// Formats the values space-separated. An odd count gets one trailing space, so three values a,
	/// b, c give "a b c " and two give "a b". An empty array gives an empty string.
	/// </summary>
	private static string FormatDashArray(float[] values)
	{
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < values.Length; i++)
		{
			stringBuilder.Append(InvariantConvert.FormatFloatWithRoundTrip(values[i]));
			if (i < values.Length - 1)
			{
				stringBuilder.Append(" ");
			}
		}
		if (values.Length % 2 == 1)
		{
			stringBuilder.Append(" ");
		}
		return stringBuilder.ToString();
	}

	internal static void WriteLinkAction(XpsPartWriter writer, XpsConverterBase converter, PsPen pen)
	{
		// The pen's own brush takes precedence and returns early. Only a brushless pen falls back
		// to BaseColor.
		if (pen.Brush() != null)
		{
			writer.StartElement("gs");
			BrushWriter.WriteBrush(writer, converter, pen.Brush());
			writer.EndElement();
			return;
		}
		// Two nested elements are opened here and closed in reverse order, leaving the writer at
		// its starting depth.
		writer.StartElement("gs");
		writer.StartElement("W*");
		writer.WriteAttribute("n", PdfValueFormatter.FormatColor(pen.BaseColor));
		writer.EndElement();
		writer.EndElement();
	}

	/// <summary>
	/// Wraps the brush output in one element that is opened and closed here.
	/// </summary>
	internal static void WriteRenderAction(XpsPartWriter writer, XpsConverterBase converter, PsBrush brush)
	{
		writer.StartElement("n");
		BrushWriter.WriteBrush(writer, converter, brush);
		writer.EndElement();
	}
}
