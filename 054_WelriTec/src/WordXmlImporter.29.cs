/*
 * Reads the children of a drawing element from an XmlReader into a DocPicture, covering its size,
 * effect extents, title and alternative text, text wrapping with its polygon, position, and a
 * nested group of shapes. Each method follows the same loop: return at once on a self-closing
 * element, remember the current local name, step inside, then handle child elements by local name
 * until the reader comes back to a node with that name or reaches EOF. After a child is handled
 * the reader moves on with Read and SkipToElement. The same DocPicture is passed down a chain of
 * readers: ReadShapeGroup, then ReadGroupContent, then ReadShapeTreeItems, then
 * ReadPreferRelative.
 */
using System;
using System.Xml;
using System.IO;
using System.Globalization;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Collections;

internal partial class WordXmlImporter : IDisposable
{
	private void ReadDrawingPicture(XmlReader reader, DocPicture picture)
	{
		// Nodes before the first element, such as whitespace or declarations, are passed over one
		// Read at a time.
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != "")
		{
			throw new XmlException("" + reader.LocalName);
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		String localName = reader.LocalName;
		Boolean empty = false;
		// Every length attribute read below is divided by this value, so cx="1270000" gives a
		// Width of 100.
		int num = 12700;
		reader.Read();
		SkipToElement(reader);
		// This is reset before the children are read, so it stays false unless a handler called in
		// the loop changes it.
		picture.LockAspectRatio = false;
		while (reader.LocalName != localName && !reader.EOF)
		{
			empty = false;
			if (reader.NodeType == XmlNodeType.Element)
			{
				switch (reader.LocalName)
				{
					case "extent":
						String cx = reader.GetAttribute("cx");
						String cy = reader.GetAttribute("cy");
						if (cx != null)
						{
							// When ShapePr already holds key 4131 and Width is finite, Width is
							// left unchanged and aje receives the extent as a percentage of it.
							// For example, cx="2540000" gives 200, and with a Width of 100 that
							// passes 200.
							if (picture.ShapePr.HasKey(4131) && !float.IsNegativeInfinity(picture.Width) && !float.IsPositiveInfinity(picture.Width) && !float.IsNaN(picture.Width))
							{
								picture.aje(float.Parse(cx, CultureInfo.InvariantCulture) / num * 100 / picture.Width);
							}
							else
							{
								picture.Width = float.Parse(cx, CultureInfo.InvariantCulture) / num;
							}
						}
						if (cy != null)
						{
							// This mirrors the width branch, using key 4132, Height and ajl.
							if (picture.ShapePr.HasKey(4132) && !float.IsNegativeInfinity(picture.Height) && !float.IsPositiveInfinity(picture.Height) && !float.IsNaN(picture.Height))
							{
								picture.ajl(float.Parse(cy, CultureInfo.InvariantCulture) / num * 100 / picture.Height);
							}
							else
							{
								picture.Height = float.Parse(cy, CultureInfo.InvariantCulture) / num;
							}
						}
						break;
					case "effectExtent":
						String left = reader.GetAttribute("");
						String top = reader.GetAttribute("");
						String right = reader.GetAttribute("");
						String bottom = reader.GetAttribute("");
						// Each effect extent is set only when its attribute is present and
						// non-empty, so missing attributes leave the earlier values in place.
						if (!string.IsNullOrEmpty(left))
						{
							picture.EffectExtentLeft = float.Parse(left, CultureInfo.InvariantCulture) / num;
						}
						if (!string.IsNullOrEmpty(top))
						{
							picture.EffectExtentTop = float.Parse(top, CultureInfo.InvariantCulture) / num;
						}
						if (!string.IsNullOrEmpty(right))
						{
							picture.EffectExtentRight = float.Parse(right, CultureInfo.InvariantCulture) / num;
						}
						if (!string.IsNullOrEmpty(bottom))
						{
							picture.EffectExtentBottom = float.Parse(bottom, CultureInfo.InvariantCulture) / num;
						}
						break;
					case "docPr":
						// GetAttribute returns null for an absent attribute, so a missing title or
						// descr sets the property to null.
						picture.Title = reader.GetAttribute("title");
						picture.AlternativeText = reader.GetAttribute("descr");
						break;
					case "wrapSquare":
						AdjustOrderIndex(picture);
						picture.TextWrappingStyle = TextWrappingStyle.Square;
						ReadTextWrapping(reader, picture);
						break;
					case "wrapTight":
						AdjustOrderIndex(picture);
						picture.TextWrappingStyle = TextWrappingStyle.Tight;
						ReadTextWrapping(reader, picture);
						// The current node is copied into a MemoryStream that ReadPointPairs
						// parses into WrapPolygon. The flag starts true and is passed by ref so
						// ReadPointPairs can clear it, and the using block disposes the stream.
						using (MemoryStream wrapTightStream = CopyNodeToStream(reader))
						{
							bool editTightPoints = true;
							picture.WrapPolygon = ReadPointPairs(wrapTightStream, ref editTightPoints);
							picture.IsEditWrapPolygonPoint = editTightPoints;
						}
						break;
					case "wrapThrough":
						AdjustOrderIndex(picture);
						picture.TextWrappingStyle = TextWrappingStyle.Through;
						ReadTextWrapping(reader, picture);
						using (MemoryStream wrapThroughStream = CopyNodeToStream(reader))
						{
							bool editThroughPoints = true;
							picture.WrapPolygon = ReadPointPairs(wrapThroughStream, ref editThroughPoints);
							picture.IsEditWrapPolygonPoint = editThroughPoints;
						}
						break;
					case "wrapTopAndBottom":
						AdjustOrderIndex(picture);
						picture.TextWrappingStyle = TextWrappingStyle.TopAndBottom;
						break;
					case "wrapNone":
						// The choice depends on IsUnderText as it stands at this point, so its
						// value comes from an earlier sibling, such as the simplePos case, only if
						// that sibling appears first in the document.
						if (picture.IsUnderText)
						{
							picture.TextWrappingStyle = TextWrappingStyle.Behind;
						}
						else
						{
							picture.TextWrappingStyle = TextWrappingStyle.InFrontOfText;
						}
						break;
					case "simplePos":
						if (reader.AttributeCount > 0)
						{
							String value = reader.GetAttribute("");
							if (!string.IsNullOrEmpty(value))
							{
								picture.WrapDistanceTop = float.Parse(value) / num;
							}
							value = reader.GetAttribute("");
							if (!string.IsNullOrEmpty(value))
							{
								picture.WrapDistanceBottom = float.Parse(value) / num;
							}
							value = reader.GetAttribute("");
							if (!string.IsNullOrEmpty(value))
							{
								picture.WrapDistanceLeft = float.Parse(value) / num;
							}
							value = reader.GetAttribute("");
							if (!string.IsNullOrEmpty(value))
							{
								picture.WrapDistanceRight = float.Parse(value) / num;
							}
							value = reader.GetAttribute("");
							if (!string.IsNullOrEmpty(value))
							{
								picture.IsUnderText = value == "" || value == "";
							}
							value = reader.GetAttribute("");
							if (!string.IsNullOrEmpty(value))
							{
								// int.Parse throws FormatException on a non-numeric value, which
								// ends the whole read.
								picture.OrderIndex = int.Parse(value);
							}
							value = reader.GetAttribute("");
							if (!string.IsNullOrEmpty(value))
							{
								picture.LayoutInCell = value == "" || value == "";
							}
							value = reader.GetAttribute("");
							if (!string.IsNullOrEmpty(value))
							{
								picture.AllowOverlap = value == "" || value == "";
							}
						}
						break;
					case "positionH":
						ReadHorizontalPosition(reader, picture);
						break;
					case "positionV":
						ReadPictureVerticalFormat(reader, picture);
						break;
					case "graphic":
						ReadLockAspectRatio(reader, picture);
						break;
					case "wsp:sp":
						ReadWidthRelation(reader, picture);
						break;
					case "wps:wsp":
						ReadHeightRelation(reader, picture);
						break;
					case "wpg:wgp":
						ReadShapeGroup(reader, picture);
						break;
				}
				// Read moves off the element whose case has just run, and SkipToElement then runs
				// before the loop condition is checked again.
				if (!empty)
				{
					reader.Read();
				}
			}
			else
			{
				// A non-element node, such as text or an end tag of a child, moves the reader
				// forward by one node.
				reader.Read();
			}
			SkipToElement(reader);
		}
	}

	/// <summary>
	/// Only grpSp children are passed on, to ReadGroupContent. Any other child is stepped over node
	/// by node within the loop.
	/// </summary>
	private void ReadShapeGroup(XmlReader reader, DocPicture picture)
	{
		if (reader.LocalName != "")
		{
			throw new XmlException("");
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		String localName = reader.LocalName;
		Boolean empty = false;
		reader.Read();
		SkipToElement(reader);
		while (reader.LocalName != localName && !reader.EOF)
		{
			empty = false;
			if (reader.NodeType == XmlNodeType.Element)
			{
				switch (reader.LocalName)
				{
					case "grpSp":
						ReadGroupContent(reader, picture);
						break;
				}
				if (!empty)
				{
					reader.Read();
				}
			}
			else
			{
				reader.Read();
			}
			SkipToElement(reader);
		}
	}

	/// <summary>
	/// Only spTree children are passed on, to ReadShapeTreeItems. The loop ends when the reader
	/// comes back to a node with this element's local name.
	/// </summary>
	private void ReadGroupContent(XmlReader reader, DocPicture picture)
	{
		if (reader.LocalName != "")
		{
			throw new XmlException("");
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		String localName = reader.LocalName;
		Boolean empty = false;
		reader.Read();
		SkipToElement(reader);
		while (reader.LocalName != localName && !reader.EOF)
		{
			empty = false;
			if (reader.NodeType == XmlNodeType.Element)
			{
				switch (reader.LocalName)
				{
					case "spTree":
						ReadShapeTreeItems(reader, picture);
						break;
				}
				if (!empty)
				{
					reader.Read();
				}
			}
			else
			{
				reader.Read();
			}
			SkipToElement(reader);
		}
	}

	/// <summary>
	/// This is the innermost reader in the chain. Each wsp child goes to ReadPreferRelative, and
	/// any other node is stepped over.
	/// </summary>
	private void ReadShapeTreeItems(XmlReader reader, DocPicture picture)
	{
		if (reader.LocalName != "")
		{
			throw new XmlException("");
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		String localName = reader.LocalName;
		Boolean empty = false;
		reader.Read();
		SkipToElement(reader);
		while (reader.LocalName != localName && !reader.EOF)
		{
			empty = false;
			if (reader.NodeType == XmlNodeType.Element)
			{
				switch (reader.LocalName)
				{
					case "wsp":
						ReadPreferRelative(reader, picture);
						break;
				}
				if (!empty)
				{
					reader.Read();
				}
			}
			else
			{
				reader.Read();
			}
			SkipToElement(reader);
		}
	}
}
