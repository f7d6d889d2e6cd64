// Written from its callers (session 29, MR225) for the chart-part halves of SheetXmlWriter2 (.2-.7, .9, _4): the shape
// properties writer over StyleFormat (series, point, label, marker, axis, gridline, trend/error line, drop/hi-low line and
// up/down bar formats). Its callers named it WriteRelationship, WriteField, WriteRowElements, WriteCellElement, WriteRowCells,
// WriteStyleElement, WriteStyleDetails and WriteFillRecord; they are one method, the twin of
// SheetXmlWriter.WriteExtensionLink(XmlTextWriter, ChartItem), whose RecordXmlWriter.WriteShapeProperties this follows
// over StyleFormat's parts (ChartItem.ResolveValue/GetFormatValue/Refresh = StyleFormat.ResolveTargetValue/
// GetTargetProperty/LoadFromTarget): true when the element was written. Element and attribute names are the twin's
// emptied placeholders. Not written: the effect and 3-D parts (the outline/shadow parts' types are declared nowhere).
using System.Xml;

internal partial class SheetXmlWriter2
{
	private bool WriteExtensionLink(XmlTextWriter writer, StyleFormat format)
	{
		if (format == null)
		{
			return false;
		}
		Animator area = format.ResolveTargetValue();
		StyleSource2 line = format.GetTargetProperty();
		format.LoadFromTarget();
		bool hasFill = area != null && area.GetLockState() != LockState.Automatic;
		bool hasLine = line != null && !line.IsAutomatic;
		if (!hasFill && !hasLine)
		{
			return false;
		}
		writer.WriteStartElement("", null);
		if (hasFill)
		{
			if (area.GetLockState() == LockState.None)
			{
				writer.WriteElementString("", null);
			}
			else if (area.GetLockState() == LockState.Solid)
			{
				writer.WriteStartElement("", null);
				writer.WriteStartElement("", "", null);
				writer.WriteAttributeString("", EnumTextConverter2.ColorToRgbHex(area.GetColor()));
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
		}
		if (hasLine)
		{
			writer.WriteStartElement("", null);
			if (line.IsWidthSet)
			{
				writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(EnumTextConverter2.PointsToEmu(line.Width)));
			}
			if (!line.Visible)
			{
				writer.WriteElementString("", null);
			}
			else if (line.IsColorSet)
			{
				writer.WriteStartElement("", null);
				writer.WriteStartElement("", "", null);
				writer.WriteAttributeString("", EnumTextConverter2.ColorToRgbHex(line.LineColor));
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
		return true;
	}
}
