/*
 * Writes a gradient fill as XML. WriteGradientStops opens an outer element and hands off to
 * WriteGradient, which writes one child per stop through WriteGradientStop. It then writes one
 * more element chosen by gradient type: a linear gradient gets its angle, and any other type gets
 * its lowercased type name plus, when needed, a child holding the fill-to rectangle.
 */
using System;
using System.Drawing;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal class GradientFillWriter
{
	/// <summary>
	/// Throws ArgumentNullException for a null writer or stops; workbook is not checked here and is
	/// passed down to resolve each stop's color.
	/// </summary>
	public void WriteGradientStops(XmlWriter writer, GradientStops stops, IWorkbook workbook)
	{
		int key = 7;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (stops == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		WriteGradient(writer, stops, workbook);
		writer.WriteEndElement();
	}

	private void WriteGradient(XmlWriter writer, GradientStops stops, IWorkbook workbook)
	{
		int key = 6;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (stops == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		// Stops are written in index order, so the collection's order is their order in the
		// output.
		int count = stops.Count;
		for (int index = 0; index < count; index++)
		{
			WriteGradientStop(writer, stops[index], workbook);
		}
		writer.WriteEndElement();
		// Only the linear case returns early. Each branch closes its own element, so the stop list
		// is always followed by exactly one of the two elements.
		if (stops.GradientType == GradientType.Liniar)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
			int angle = stops.Angle;
			writer.WriteAttributeString(RecordTableEnumerator.b("", key), angle.ToString());
			writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
			writer.WriteEndElement();
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		string path = stops.GradientType.ToString().ToLower();
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), path);
		Rectangle fillToRect = stops.FillToRect;
		// The child is skipped only when all four edges are zero. Inside it, left and top are
		// omitted when zero, while right and bottom are always written. So X=0, Y=0 with width and
		// height 50 yields just the right and bottom values, both 50.
		if (fillToRect.Left != 0 || fillToRect.Top != 0 || fillToRect.Right != 0 || fillToRect.Bottom != 0)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
			int left = fillToRect.Left;
			if (left != 0)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", key), left.ToString());
			}
			int top = fillToRect.Top;
			if (top != 0)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", key), top.ToString());
			}
			int right = fillToRect.Right;
			writer.WriteAttributeString(RecordTableEnumerator.b("", key), right.ToString());
			int bottom = fillToRect.Bottom;
			writer.WriteAttributeString(RecordTableEnumerator.b("", key), bottom.ToString());
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private void WriteGradientStop(XmlWriter writer, XlsGradientStop stop, IWorkbook workbook)
	{
		int key = 0;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (stop == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		// The integer position comes first, then the color resolved against the workbook together
		// with transparency, tint and shade.
		int position = stop.Position;
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), position.ToString());
		ChartXmlHelper.WriteColorAndSizes(writer, stop.OColor.ToDrawingColor(workbook), stop.Transparency, stop.Tint, stop.Shade);
		writer.WriteEndElement();
	}
}
