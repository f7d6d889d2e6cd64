/*
 * Reads a shape's fill element from spreadsheet XML into an IShapeFill, consuming the element
 * through its end tag. ReadShapeFill walks the child elements and handles three names: one loads
 * an image through a relationship ID, one sets tile data, and one sets stretch data through
 * ReadPicStretch; it skips any other child. The tile and stretch data are stored only when the
 * fill is an XlsShapeFill.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Xml;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class ShapeXmlReader
{
public static void ReadShapeFill(XmlReader reader, IShapeFill fill, RelationsCollection
relations, WorkbookDataHolder dataHolder) {
if (reader == null)
	throw new System.ArgumentNullException(
	MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",16));
if (fill == null)
	throw new System.ArgumentNullException(
	MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",16));
if (reader.LocalName != RecordTableEnumerator.b("",16))
	throw new System.Xml.XmlException(
	MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",16));

reader.Read();
XlsShapeFill shapeFill = fill as XlsShapeFill;

while (reader.NodeType != XmlNodeType.EndElement)
{
	if (reader.NodeType != XmlNodeType.Element)
	{
		reader.Skip();
		continue;
	}

	string name = reader.LocalName;
	if (name == RecordTableEnumerator.b("",16))
	{
		// The attribute is matched by local name and namespace.
		if (reader.MoveToAttribute(RecordTableEnumerator.b("",16), RecordTableEnumerator.b("",16)))
		{
			string relationId = reader.Value;
			NamedFlag relation = relations[relationId];
			string currentFileName = relations.ItemPath;
			// This drops the last two path segments before the relationship target is joined on,
			// e.g. "a/b/_rels/c.rels" becomes "a/b". ItemPath needs at least two '/' characters,
			// or Substring throws.
			int startIndex = currentFileName.LastIndexOf('/');
			currentFileName = currentFileName.Substring(0, startIndex);
			startIndex = currentFileName.LastIndexOf('/');
			currentFileName = currentFileName.Substring(0, startIndex);
			currentFileName = WorkbookDataHolder.CombinePath(currentFileName, relation.GetKey());
			Image image = dataHolder.ReadImage(currentFileName);
			fill.CustomPicture(image, RecordTableEnumerator.b("",16));
		}
		// Skip must run from the element node, not the attribute, to pass over the whole element.
		reader.MoveToElement();
		reader.Skip();
	}
	else if (name == RecordTableEnumerator.b("",16))
	{
		// Tile is set on any FillFormat4, even when the tile details below are skipped.
		FillFormat4 fillFormat = fill as FillFormat4;
		if (fillFormat != null)
			fillFormat.Tile = true;
		if (shapeFill == null)
		{
			reader.Skip();
		}
		else
		{
			PicTile resultTile = null;
			ReadPicTile(reader, out resultTile);
			shapeFill.PicTile = resultTile;
		}
	}
	else if (name == RecordTableEnumerator.b("",16))
	{
		if (shapeFill == null)
		{
			reader.Skip();
		}
		else
		{
			PicStretch resultStretch = null;
			ReadPicStretch(reader, out resultStretch);
			shapeFill.PicStretch = resultStretch;
		}
	}
	else
	{
		reader.Skip();
	}
}
// This consumes the fill element's end tag.
reader.Read();
}

private static void ReadPicStretch(XmlReader reader, out PicStretch stretch) {
stretch = new PicStretch();
// An empty element leaves the stretch at its defaults.
if (reader.IsEmptyElement)
{
	reader.Skip();
	return;
}

reader.Read();
while (reader.NodeType != XmlNodeType.EndElement)
{
	reader.MoveToContent();
	if (reader.NodeType != XmlNodeType.Element)
	{
		reader.Skip();
		continue;
	}

	if (reader.LocalName == RecordTableEnumerator.b("",9))
	{
		string left = reader.GetAttribute(RecordTableEnumerator.b("",9));
		string top = reader.GetAttribute(RecordTableEnumerator.b("",9));
		string right = reader.GetAttribute(RecordTableEnumerator.b("",9));
		string bottom = reader.GetAttribute(RecordTableEnumerator.b("",9));
		// The attributes are read first, because Skip moves the reader off the element. Integer
		// division then truncates, e.g. 25500 becomes 25.
		reader.Skip();
		if (left != null)
			stretch.Left = int.Parse(left, CultureInfo.InvariantCulture) / 1000;
		if (top != null)
			stretch.Top = int.Parse(top, CultureInfo.InvariantCulture) / 1000;
		if (right != null)
			stretch.Right = int.Parse(right, CultureInfo.InvariantCulture) / 1000;
		if (bottom != null)
			stretch.Bottom = int.Parse(bottom, CultureInfo.InvariantCulture) / 1000;
	}
	else
	{
		reader.Skip();
	}
}
reader.ReadEndElement();
}
}
