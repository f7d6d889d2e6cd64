/*
 * Builds a fixed text block into a ContentStream: a common header, then an optional size section
 * and a flip section, then a closing Append. PaintBox runs all three sections in that order, and
 * PaintOutline writes only the header. Every section is built from small helpers that each call
 * Write and then Append with a value, so each section's output is its helpers' output in call
 * order.
 */
using System.Drawing;
using System.Drawing.Imaging;
using LanvoDex;


/// @cond Doxygen_Suppress

internal class ContentWriter
{
	/// <summary>
	/// The class holds only static members, so the private constructor stops it from being created.
	/// </summary>
	private ContentWriter()
	{
	}

	/// <summary>
	/// The order is header, size, flip, then Append. Calling writer.Append() last closes the block
	/// after all sections have been added.
	/// </summary>
	public static void PaintBox(ContentStream writer, SizeF size, bool flipVertically)
	{
		write(writer);
		write(writer, size);
		write(writer, flipVertically);
		writer.Append();
	}

	/// <summary>
	/// This writes the same header as PaintBox but leaves out the size and flip sections.
	/// </summary>
	public static void PaintOutline(ContentStream writer)
	{
		write(writer);
		writer.Append();
	}

	static private void write(ContentStream writer)
	{
		int ofa = 1;
		writer.Begin(LanvoDex.Actions.PdfNamedAction.b("", ofa));
		writer.Append(LanvoDex.Actions.PdfNamedAction.b("", ofa), LanvoDex.Actions.PdfNamedAction.b("", ofa));
		writer.Append(LanvoDex.Actions.PdfNamedAction.b("", ofa), LanvoDex.Actions.PdfNamedAction.b("", ofa));
		writer.Append(LanvoDex.Actions.PdfNamedAction.b("", ofa), LanvoDex.Actions.PdfNamedAction.b("", ofa));
		writer.Append(LanvoDex.Actions.PdfNamedAction.b("", ofa), LanvoDex.Actions.PdfNamedAction.b("", ofa));
		writer.Append(LanvoDex.Actions.PdfNamedAction.b("", ofa), LanvoDex.Actions.PdfNamedAction.b("", ofa));
		writer.Append(LanvoDex.Actions.PdfNamedAction.b("", ofa), LanvoDex.Actions.PdfNamedAction.b("", ofa));
	}

	static private void write(ContentStream writer, SizeF size)
	{
		int shortSide;
		int longSide;
		int num = 18;
		// Landscape needs Width strictly greater than Height, so a square size counts as portrait.
		// For example, 842 by 595 is landscape, with shortSide from 595 and longSide from 842.
		bool landscape = size.Width > size.Height;
		if (landscape)
		{
			shortSide = UnitConverter.ToInteger(size.Height);
			longSide = UnitConverter.ToInteger(size.Width);
		}
		else
		{
			shortSide = UnitConverter.ToInteger(size.Width);
			longSide = UnitConverter.ToInteger(size.Height);
		}
		writeName(writer, LanvoDex.Actions.PdfNamedAction.b("", num));
		// The rotation text comes from OrientationHelper using both the size and the landscape
		// result worked out above.
		writeValue(writer, OrientationHelper.GetRotation(size, landscape));
		writeLabel(writer, LanvoDex.Actions.PdfNamedAction.b("", num));
		// The short side is written before the long side, whatever the orientation.
		write(writer, LanvoDex.Actions.PdfNamedAction.b("", num), shortSide.ToString());
		writer.NewLine();
		writeLabel(writer, LanvoDex.Actions.PdfNamedAction.b("", num));
		write(writer, LanvoDex.Actions.PdfNamedAction.b("", num), longSide.ToString());
		writer.NewLine();
		writer.NewLine();
		writer.NewLine();
		writeName(writer, LanvoDex.Actions.PdfNamedAction.b("", num));
		writeValue(writer, landscape ? LanvoDex.Actions.PdfNamedAction.b("", num) : LanvoDex.Actions.PdfNamedAction.b("", num));
		writer.NewLine();
		writer.NewLine();
	}

	static private void write(ContentStream writer, bool flip)
	{
		int num = 10;
		ContentStream contentStream = writer;
		string value;
		if (flip)
		{
			value = LanvoDex.Actions.PdfNamedAction.b("", num);
		}
		else
		{
			value = LanvoDex.Actions.PdfNamedAction.b("", num);
		}
		writeName(contentStream, value);
		writeValue(writer, LanvoDex.Actions.PdfNamedAction.b("", num));
		writer.NewLine();
		writer.NewLine();
	}

	static private void writeName(ContentStream writer, string value)
	{
		int num = 0;
		writer.Write(LanvoDex.Actions.PdfNamedAction.b("", num));
		writer.Append(LanvoDex.Actions.PdfNamedAction.b("", num), value);
	}

	static private void writeValue(ContentStream writer, string value)
	{
		int num = 15;
		writer.Write(LanvoDex.Actions.PdfNamedAction.b("", num));
		writer.Append(LanvoDex.Actions.PdfNamedAction.b("", num), value);
	}

	static private void writeLabel(ContentStream writer, string name)
	{
		int num = 3;
		writer.Write(LanvoDex.Actions.PdfNamedAction.b("", num));
		writer.Append(LanvoDex.Actions.PdfNamedAction.b("", num), name);
	}

	static private void write(ContentStream writer, string value)
	{
		int num = 10;
		writer.Write(LanvoDex.Actions.PdfNamedAction.b("", num));
		writer.Append(LanvoDex.Actions.PdfNamedAction.b("", num), value);
	}

	/// <summary>
	/// This appends value1 through the writer, then writes value2 raw, then ends the line. Because
	/// the line is ended here, callers get one finished line for each label and value pair.
	/// </summary>
	static private void write(ContentStream writer, string value1, string value2)
	{
		int num = 15;
		writer.Write(LanvoDex.Actions.PdfNamedAction.b("", num));
		writer.Append(LanvoDex.Actions.PdfNamedAction.b("", num), value1);
		writer.WriteRaw(value2);
		writer.NewLine();
	}
}
/// @endcond
