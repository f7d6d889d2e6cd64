/*
 * Builds shape objects from the element the host's attribute reader is currently on, setting
 * numbered shape attributes from attribute values and child elements. Each importer takes the
 * shared reader from the host, walks the current element's attributes with MoveToNextAttribute,
 * then walks its children with ReadChildElement. Children it does not handle are skipped so the
 * reader stays in step. ImportShapeByName picks a shape kind from the element's local name, using
 * a dictionary that is built once and kept in LookupTables. Most branches end in
 * ApplyShapeAttributes, either directly or through ApplyShapeDefaults.
 */
using System.Collections.Generic;
using System.Drawing;
using WelriTec.Interface;

internal partial class ShapeImporter2
{
	private const string ImportNotSupportedMessage = "Import of element '{0}' is not supported.";
	private static readonly char[] ElementNameSeparators;
	/// <summary>
	/// The constructor is private, so the class is never instantiated and is used only through its
	/// static members.
	/// </summary>
	private ShapeImporter2()
	{
	}
	/// <summary>
	/// The rectangle is registered with the document before any input is read, so it is registered
	/// even if no attribute or child matches. Attributes are read first, then children, all from
	/// the same reader position.
	/// </summary>
	internal static global::ShapeObject ImportRectangle(IDocumentHost host)
	{
		global::ShapeObject shapeObject = new global::ShapeObject(host.GetDocument(), WelriTec.Fields.Shape.ShapeType.Rectangle);
		host.GetDocument().RegisterShape(shapeObject);
		AttributeReader reader = host.GetDocumentState();
		while (reader.MoveToNextAttribute())
		{
			string text = reader.GetLocalName();
			if (text == null)
			{
				continue;
			}
			if (text == WelriTec.BookmarkStart.b("", 11))
			{
				Color c = ColorConverter2.ParseColor(reader.GetValue());
				// A parsed color equal to white leaves attribute 385 unset rather than storing
				// white.
				if (c != Color.White)
				{
					shapeObject.SetShapeAttr(385, c);
				}
			}
			else if (text == WelriTec.BookmarkStart.b("", 11))
			{
				shapeObject.SetShapeAttr(4147, reader.GetValue());
			}
			else if (text == WelriTec.BookmarkStart.b("", 11))
			{
				shapeObject.SetShapeAttr(4148, reader.GetValue());
			}
			else if (text == WelriTec.BookmarkStart.b("", 11))
			{
				shapeObject.SetShapeAttr(4149, reader.GetValue());
			}
		}
		// The loop ends when ReadChildElement returns false, which marks the end of this element's
		// children.
		while (reader.ReadChildElement(WelriTec.BookmarkStart.b("", 11)))
		{
			string e = reader.GetLocalName();
			if (e == WelriTec.BookmarkStart.b("", 11))
			{
				ApplyShapeDefaults(host, shapeObject);
			}
			else
			{
				// Unmatched children are skipped explicitly so the next ReadChildElement call
				// starts at the following sibling.
				reader.SkipElement();
			}
		}
		return shapeObject;
	}
	/// <summary>
	/// The background is built around shapeObject and assigned to the document before the children
	/// are read; the children then fill in shapeObject itself.
	/// </summary>
	internal static void ImportBackground(IDocumentHost host)
	{
		global::ShapeObject shapeObject = new global::ShapeObject(host.GetDocument(), WelriTec.Fields.Shape.ShapeType.Rectangle);
		host.GetDocument().Background = new WelriTec.Background(host.GetDocument(), shapeObject);
		AttributeReader reader = host.GetDocumentState();
		while (reader.ReadChildElement(WelriTec.BookmarkStart.b("", 13)))
		{
			string text = reader.GetLocalName();
			if (text == null)
			{
				continue;
			}
			if (text == WelriTec.BookmarkStart.b("", 13))
			{
				host.ImportCurrentElement();
			}
			else if (text == WelriTec.BookmarkStart.b("", 13))
			{
				// One local name is split by namespace URI into two different importers; if the
				// URI matches neither, the child is left without SkipElement.
				if (reader.GetNamespaceUri() == WelriTec.BookmarkStart.b("", 13))
				{
					ImportShapeAttributes(host, shapeObject);
				}
				else if (reader.GetNamespaceUri() == WelriTec.BookmarkStart.b("", 13))
				{
					ApplyShapeDefaults(host, shapeObject);
				}
			}
		}
	}
	/// <summary>
	/// Each attribute's value is read before its name. The color is parsed only when the value
	/// differs from the compared marker, and the other recognised attribute is passed through
	/// host.LoadImage before being stored as attribute 4111.
	/// </summary>
	private static void ImportShapeAttributes(IDocumentHost host, WelriTec.Fields.Shape.ShapeBase shape)
	{
		AttributeReader reader = host.GetDocumentState();
		while (reader.MoveToNextAttribute())
		{
			string value = reader.GetValue();
			string text = reader.GetLocalName();
			if (text == null)
			{
				continue;
			}
			if (text == WelriTec.BookmarkStart.b("", 2))
			{
				if (value != WelriTec.BookmarkStart.b("", 2))
				{
					shape.SetShapeAttr(385, ColorConverter2.ParseColor(value));
				}
			}
			else if (text == WelriTec.BookmarkStart.b("", 2))
			{
				shape.SetShapeAttr(4111, host.LoadImage(value));
			}
		}
	}
	/// <summary>
	/// The ShapeObject serves only to collect the parsed properties; just its ShapePr is returned
	/// to the caller.
	/// </summary>
	internal static ShapeAttributes ImportShapeProperties(IDocumentHost host)
	{
		global::ShapeObject shapeObject = new global::ShapeObject(host.GetDocument());
		ApplyShapeDefaults(host, shapeObject);
		return shapeObject.ShapePr;
	}
	/// <summary>
	/// The container's own local name bounds the child loop. When several children yield shapes,
	/// only the last non-null one is returned, and the result is null if none do.
	/// </summary>
	internal static WelriTec.Fields.Shape.ShapeBase ImportShapeElement(IDocumentHost host)
	{
		AttributeReader reader = host.GetDocumentState();
		WelriTec.Fields.Shape.ShapeBase result = null;
		reader.MoveToElement();
		string text = reader.GetLocalName();
		while (reader.ReadChildElement(text))
		{
			WelriTec.Fields.Shape.ShapeBase shapeBase = ImportShapeByName(host, false);
			if (shapeBase != null)
			{
				result = shapeBase;
			}
		}
		return result;
	}
	/// <summary>
	/// A null local name or a name missing from the table is skipped and returns null. Cases 0, 1,
	/// 10 to 12 and 15 also return null even though they consume or handle the element.
	/// </summary>
	private static WelriTec.Fields.Shape.ShapeBase ImportShapeByName(IDocumentHost host, bool isInline)
	{
		WelriTec.Fields.Shape.ShapeBase shapeBase = null;
		AttributeReader reader = host.GetDocumentState();
		string text = reader.GetLocalName();
		int index;
		if (text == null)
		{
			reader.SkipElement();
			return shapeBase;
		}
		// The table is filled on the first call and stored in LookupTables, so later calls reuse
		// it without rebuilding.
		if (LookupTables.ShapeElementIndexes == null)
		{
			Dictionary<string, int> indexes = new Dictionary<string, int>(16)
			{
				{ WelriTec.BookmarkStart.b("", 1), 0 },
				{ WelriTec.BookmarkStart.b("", 1), 1 },
				{ WelriTec.BookmarkStart.b("", 1), 2 },
				{ WelriTec.BookmarkStart.b("", 1), 3 },
				{ WelriTec.BookmarkStart.b("", 1), 4 },
				{ WelriTec.BookmarkStart.b("", 1), 5 },
				{ WelriTec.BookmarkStart.b("", 1), 6 },
				{ WelriTec.BookmarkStart.b("", 1), 7 },
				{ WelriTec.BookmarkStart.b("", 1), 8 },
				{ WelriTec.BookmarkStart.b("", 1), 9 },
				{ WelriTec.BookmarkStart.b("", 1), 10 },
				{ WelriTec.BookmarkStart.b("", 1), 11 },
				{ WelriTec.BookmarkStart.b("", 1), 12 },
				{ WelriTec.BookmarkStart.b("", 1), 13 },
				{ WelriTec.BookmarkStart.b("", 1), 14 },
				{ WelriTec.BookmarkStart.b("", 1), 15 }
			};
			LookupTables.ShapeElementIndexes = indexes;
		}
		if (!LookupTables.ShapeElementIndexes.TryGetValue(text, out index))
		{
			reader.SkipElement();
			return shapeBase;
		}
		switch (index)
		{
		// Properties parsed here are handed to the host under the element's id attribute instead
		// of producing a shape.
		case 0:
		{
			string id = reader.GetAttribute(WelriTec.BookmarkStart.b("", 1), null);
			ShapeAttributes shapeProperties = ImportShapeProperties(host);
			host.SetShapeProperties(id, shapeProperties);
			break;
		}
		case 1:
			host.ImportCurrentElement();
			break;
		case 2:
			shapeBase = new GroupShape(host.GetDocument());
			ApplyShapeAttributes(host, shapeBase, isInline);
			break;
		// Both names map to the same construction: a shape typed NonPrimitive whose details come
		// from ApplyShapeAttributes.
		case 3:
		case 4:
			shapeBase = new global::ShapeObject(host.GetDocument());
			shapeBase.SetShapeType(WelriTec.Fields.Shape.ShapeType.NonPrimitive);
			ApplyShapeAttributes(host, shapeBase, isInline);
			break;
		case 5:
			shapeBase = new global::ShapeObject(host.GetDocument(), WelriTec.Fields.Shape.ShapeType.Rectangle);
			ApplyShapeAttributes(host, shapeBase, isInline);
			break;
		case 6:
			shapeBase = new global::ShapeObject(host.GetDocument(), WelriTec.Fields.Shape.ShapeType.RoundRectangle);
			ApplyShapeAttributes(host, shapeBase, isInline);
			break;
		case 7:
			shapeBase = new global::ShapeObject(host.GetDocument(), WelriTec.Fields.Shape.ShapeType.Line);
			ApplyShapeAttributes(host, shapeBase, isInline);
			break;
		case 8:
			shapeBase = new global::ShapeObject(host.GetDocument(), WelriTec.Fields.Shape.ShapeType.Ellipse);
			ApplyShapeAttributes(host, shapeBase, isInline);
			break;
		case 9:
			shapeBase = ImportImageShape(host);
			break;
		case 10:
		case 11:
		case 12:
			reader.SkipElement();
			break;
		case 13:
			shapeBase = OleShapeImporter.ImportOleObjectShape(host);
			break;
		case 14:
			shapeBase = OleShapeImporter.ImportOleControlShape(host);
			break;
		case 15:
			OleShapeImporter.ApplyOleLinkProperties(host);
			break;
		default:
			reader.SkipElement();
			break;
		}
		return shapeBase;
	}
	/// <summary>
	/// Fixed defaults, including inline wrapping and no flip, are set before any child is read, so
	/// a child value overwrites a default only where it sets the same attribute.
	/// </summary>
	private static global::ShapeObject ImportImageShape(IDocumentHost host)
	{
		global::ShapeObject shapeObject = new global::ShapeObject(host.GetDocument());
		shapeObject.SetShapeType(WelriTec.Fields.Shape.ShapeType.Image);
		shapeObject.SetShapeAttr(959, false);
		shapeObject.SetShapeAttr(508, false);
		shapeObject.SetShapeAttr(4097, WelriTec.Documents.TextWrappingStyle.Inline);
		shapeObject.SetShapeAttr(127, true);
		shapeObject.SetShapeAttr(4096, FlipKind.None);
		shapeObject.SetShapeAttr(4103, WelriTec.BookmarkStart.b("", 2));
		shapeObject.SetShapeAttr(958, true);
		shapeObject.SetShapeAttr(951, false);
		shapeObject.SetShapeAttr(952, true);
		AttributeReader reader = host.GetDocumentState();
		while (reader.ReadChildElement(WelriTec.BookmarkStart.b("", 2)))
		{
			// The element text is captured first and then matched by local name; children whose
			// name matches no branch are ignored.
			string text = reader.ReadElementText();
			string text2 = reader.GetLocalName();
			if (text2 == null)
			{
				continue;
			}
			if (text2 == WelriTec.BookmarkStart.b("", 2))
			{
				shapeObject.SetShapeAttr(922, text);
				// The raw text is always stored as attribute 922, but attribute 920 is set only
				// when the parsed language is not None.
				WelriTec.Fields.Shape.ScriptLanguage limit = ShapeEnumConverter.ParseScriptLanguage(text);
				if (limit != WelriTec.Fields.Shape.ScriptLanguage.None)
				{
					shapeObject.SetShapeAttr(920, limit);
				}
			}
			else if (text2 == WelriTec.BookmarkStart.b("", 2))
			{
				shapeObject.SetShapeAttr(919, text);
			}
			else if (text2 == WelriTec.BookmarkStart.b("", 2))
			{
				shapeObject.SetShapeAttr(910, text);
			}
		}
		return shapeObject;
	}
	/// <summary>
	/// Only centimeter measures are applied. The height changes by the distance between the measure
	/// and Top, and Top moves up to the measure when it lies below it. Example: Top 40 and measure
	/// 30 give a = 10, Top becomes 30, then ChangeHeight(10). Top 10 and measure 30 give a = 20,
	/// with Top unchanged.
	/// </summary>
	private static void ClampShapeTop(PositionValue measure, WelriTec.Fields.Shape.ShapeBase shape)
	{
		if (!measure.IsCentimeter())
		{
			return;
		}
		double a = measure.GetPoints() - shape.Top;
		if (shape.Top > measure.GetPoints())
		{
			a = shape.Top - measure.GetPoints();
			shape.Top = measure.GetPoints();
		}
		shape.ChangeHeight(a);
	}
	/// <summary>
	/// This mirrors ClampShapeTop on the horizontal axis. Left moves to the measure only when the
	/// measure is smaller, and the width changes by the non-negative distance between them.
	/// </summary>
	private static void ClampShapeLeft(PositionValue measure, WelriTec.Fields.Shape.ShapeBase shape)
	{
		if (!measure.IsCentimeter())
		{
			return;
		}
		double a = measure.GetPoints() - shape.Left;
		if (measure.GetPoints() < shape.Left)
		{
			a = shape.Left - measure.GetPoints();
			shape.Left = measure.GetPoints();
		}
		shape.ChangeWidth(a);
	}
	/// <summary>
	/// This is ApplyShapeAttributes with isInline fixed to false.
	/// </summary>
	private static void ApplyShapeDefaults(IDocumentHost host, WelriTec.Fields.Shape.ShapeBase shape)
	{
		ApplyShapeAttributes(host, shape, false);
	}
}
