/*
 * Emits a page description through a PdfCanvas3 element writer: a document header of six
 * zero-valued attributes, optionally the page size and an orientation group, then the document
 * end. The Start helpers open an element and write one attribute but leave it open, so each caller
 * closes them with EndElement in reverse order of opening. Only the two static entry points can be
 * used; the private constructor prevents instances.
 */
using System.Drawing;

internal class PdfLayoutWriter
{
	private PdfLayoutWriter()
	{
	}

	/// <summary>
	/// The header must open the document first, and EndDocument runs only after the size and
	/// orientation groups are fully closed.
	/// </summary>
	public static void DrawPageFrame(PdfCanvas3 writer, SizeF size, bool option)
	{
		WriteDocumentHeader(writer);
		WritePageSize(writer, size);
		WriteOrientation(writer, option);
		writer.EndDocument();
	}

	public static void DrawEmptyFrame(PdfCanvas3 writer)
	{
		WriteDocumentHeader(writer);
		writer.EndDocument();
	}

	private static void WriteDocumentHeader(PdfCanvas3 writer)
	{
		int num = 4;
		writer.StartDocument("" + num);
		writer.WriteAttribute("" + num, "0");
		writer.WriteAttribute("" + num, "0");
		writer.WriteAttribute("" + num, "0");
		writer.WriteAttribute("" + num, "0");
		writer.WriteAttribute("" + num, "0");
		writer.WriteAttribute("" + num, "0");
	}

	private static void WritePageSize(PdfCanvas3 writer, SizeF size)
	{
		int num = 2;
		// Only a strictly wider page is landscape, so a square one is portrait. Landscape swaps
		// the sides so width always gets the shorter one: a size of 842 by 595 takes width from
		// 595 and height from 842.
		bool landscape = size.Width > size.Height;
		int width;
		int height;
		if (landscape)
		{
			width = UnitConverter.ScaleToHundredthsMmInt(size.Height);
			height = UnitConverter.ScaleToHundredthsMmInt(size.Width);
		}
		else
		{
			width = UnitConverter.ScaleToHundredthsMmInt(size.Width);
			height = UnitConverter.ScaleToHundredthsMmInt(size.Height);
		}
		StartGroup(writer, "" + num);
		StartItem(writer, LayoutHelper2.anac(size, landscape));
		StartEntry(writer, "" + num);
		WriteValueElement(writer, "" + num, width.ToString());
		writer.EndElement();
		StartEntry(writer, "" + num);
		WriteValueElement(writer, "" + num, height.ToString());
		writer.EndElement();
		// These two close the item and then the group opened above, after the two entries were
		// each closed.
		writer.EndElement();
		writer.EndElement();
		StartGroup(writer, "" + num);
		StartItem(writer, landscape ? "" + num : "" + num);
		writer.EndElement();
		writer.EndElement();
	}

	private static void WriteOrientation(PdfCanvas3 writer, bool option)
	{
		int num = 4;
		string value = option ? "" + num : "" + num;
		StartGroup(writer, value);
		StartItem(writer, "" + num);
		writer.EndElement();
		writer.EndElement();
	}

	private static void StartGroup(PdfCanvas3 writer, string value)
	{
		int num = 1;
		writer.StartElement("" + num);
		writer.WriteAttribute("" + num, value);
	}

	private static void StartItem(PdfCanvas3 writer, string value)
	{
		int num = 5;
		writer.StartElement("" + num);
		writer.WriteAttribute("" + num, value);
	}

	private static void StartEntry(PdfCanvas3 writer, string value)
	{
		int num = 17;
		writer.StartElement("" + num);
		writer.WriteAttribute("" + num, value);
	}

	/// <summary>
	/// Unlike the Start helpers, it closes its own element after writing the text, so callers add
	/// no EndElement for it.
	/// </summary>
	private static void WriteValueElement(PdfCanvas3 writer, string attributeValue, string text)
	{
		int num = 15;
		writer.StartElement("" + num);
		writer.WriteAttribute("" + num, attributeValue);
		writer.WriteStringValue(text);
		writer.EndElement();
	}
}
