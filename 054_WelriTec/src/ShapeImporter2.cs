/*
 * Reads one shape element from the document reader into a ShapeBase, first its attributes and then
 * its child elements. Each attribute name is looked up in a table that is built on first use and
 * kept in a static field, and the resulting index picks the setter. The id, name, type name, type
 * reference and line end points are only collected during the attribute loop and are applied after
 * it ends. Next, properties of the referenced shape type are copied from the host, and the shape
 * is named and registered under its id. Child elements then go through a second cached table, and
 * unmatched children of a group are imported as nested shapes; a final step runs when shape.ur()
 * returns true.
 */
using System.Drawing;
using System.Collections.Generic;
using System.Text;

using WelriTec.Documents;
using WelriTec.Formatting;



internal partial class ShapeImporter2
{
	/// <summary>
	/// Works on the element the reader is currently on. isNested is used only by
	/// WriteShapeChildren, while nested group children are always imported with true.
	/// </summary>
	private static void ApplyShapeAttributes(IDocumentHost host, WelriTec.Fields.Shape.ShapeBase shape, bool isNested)
	{
		// The same key is passed to every BookmarkStart.b call in this method, in both name tables
		// and the single literal used for image shapes.
		int stringKey = 18;

		// Helpers that take this reader advance the same position, so their reads consume input
		// that the loops here would otherwise see.
		AttributeReader reader = host.GetDocumentState();
		// The element name is captured before any attribute is read because the child loop passes
		// it to jgy to bound its iterations.
		string elementName = reader.jgq();
		string shapeId = null;
		string shapeName = null;
		string shapeTypeName = null;
		string typeReference = null;
		// Both arrays stay null unless the shape is a Line, and they are indexed at [0] and [1]
		// later, so SplitShapeValues must return at least two entries.
		PositionValue[] fromPoints = null;
		PositionValue[] toPoints = null;
		string value;

		// attributes of the shape element
		while (reader.jhb())
		{
			// Value and name are read together for each attribute, and an attribute with a null
			// name is skipped.
			value = reader.jgs();
			string attributeName = reader.jgq();
			if (attributeName == null)
				continue;

			// The table is built once, on the first attribute seen by any call, and is reused
			// afterwards. Its 50 keys must be distinct, or Dictionary.Add throws an
			// ArgumentException while the table is being built.
			if (LookupTables.aiaj == null)
			{
				Dictionary<string, int> attributeTable = new Dictionary<string, int>(50);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 0);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 1);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 2);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 3);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 4);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 5);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 6);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 7);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 9);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 10);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 11);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 12);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 13);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 14);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 15);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 16);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 17);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 18);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 19);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 20);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 21);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 22);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 23);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 24);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 25);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 26);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 27);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 28);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 29);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 30);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 31);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 32);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 33);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 34);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 35);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 36);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 37);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 38);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 39);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 40);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 41);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 42);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 43);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 44);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 45);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 46);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 47);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 48);
				attributeTable.Add(WelriTec.BookmarkStart.b("", stringKey), 49);
				LookupTables.aiaj = attributeTable;
			}

			int attributeIndex;
			// Attribute names that are not in the table are ignored without any error.
			if (!LookupTables.aiaj.TryGetValue(attributeName, out attributeIndex))
				continue;

			switch (attributeIndex)
			{
				// Indices 7 and 49 are accepted but have no effect, and no key maps outside 0..49,
				// so the default branch is not reached.
				case 0:
					shapeId = value;
					break;
				case 1:
					shapeName = value;
					break;
				case 2:
					shapeTypeName = value;
					break;
				case 3:
					typeReference = value;
					break;
				case 4:
					shape.__n5feceb66ffc86f38d952786c(1280, ShapeEnumConverter.ParseEditAs(value));
					break;
				case 5:
					shape.__n5feceb66ffc86f38d952786c(897, value);
					break;
				case 6:
					// This attribute hands the reader and the isNested flag to WriteShapeChildren,
					// so it can read further input from the shared position.
					WriteShapeChildren(shape, value, host, reader, isNested);
					break;
				case 7:
					break;
				case 8:
					// The four border sides are set from four separate attributes, each parsed on
					// its own.
					shape.ShapePr.GetBorders().Top.Color = ColorParser2.ParseColor(value);
					break;
				case 9:
					shape.ShapePr.GetBorders().Left.Color = ColorParser2.ParseColor(value);
					break;
				case 10:
					shape.ShapePr.GetBorders().Bottom.Color = ColorParser2.ParseColor(value);
					break;
				case 11:
					shape.ShapePr.GetBorders().Right.Color = ColorParser2.ParseColor(value);
					break;
				case 12:
					SetBooleanAttribute(shape, 944, value);
					break;
				case 13:
					SetBooleanAttribute(shape, 950, value);
					break;
				case 14:
					// If HasText is false, CoordOrigin is left unchanged. Missing list entries
					// become 0, so a parsed list of [5] gives the origin (5, 0).
					if (SupportUtils.HasText(value))
					{
						int[] origin = ParseIntList(value);
						int originX = origin.Length > 0 ? origin[0] : 0;
						int originY = origin.Length > 1 ? origin[1] : 0;
						shape.CoordOrigin = new Point(originX, originY);
					}
					break;
				case 15:
					{
						Size size;
						// Unlike the origin, the size is always set. An empty value gives 1000 by
						// 1000, and a parsed list of [200] gives 200 by 0.
						if (SupportUtils.HasText(value))
						{
							int[] sizeValues = ParseIntList(value);
							int width = sizeValues.Length > 0 ? sizeValues[0] : 0;
							int height = sizeValues.Length > 1 ? sizeValues[1] : 0;
							size = new Size(width, height);
						}
						else
						{
							size = new Size(1000, 1000);
						}
						shape.um(size);
					}
					break;
				case 16:
					ApplyIndexedAttributes(shape, value);
					break;
				case 17:
					ApplyPositionAttributes(shape, value);
					break;
				case 18:
					ApplyPointList(shape, value);
					break;
				case 19:
					SetBooleanAttribute(shape, 827, value);
					break;
				case 20:
				// Both attribute names write key 443, so whichever one comes later in the element
				// wins.
				case 21:
					SetBooleanAttribute(shape, 443, value);
					break;
				case 22:
					// A value that is a key of the document's ColorScheme is replaced by the
					// scheme's mapped string before parsing, and any other value is parsed as
					// written.
					if (shape.Document.ColorScheme.ContainsKey(value))
						value = shape.Document.ColorScheme[value];
					shape.__n5feceb66ffc86f38d952786c(385, ColorParser2.ParseColor(value));
					break;
				case 23:
					// This case and the next ignore the string in value and read again through
					// reader.jgt(), casting the result to an enum.
					shape.__n5feceb66ffc86f38d952786c(777, (ProtectionType2)reader.jgt());
					break;
				case 24:
					shape.__n5feceb66ffc86f38d952786c(778, (ResultCode)reader.jgt());
					break;
				case 25:
					shape.__n5feceb66ffc86f38d952786c(771, ShapeEnumConverter.ParseConnectorType(value));
					break;
				case 26:
					SetBooleanAttribute(shape, 508, value);
					break;
				case 27:
					if (shape.Document.ColorScheme.ContainsKey(value))
						value = shape.Document.ColorScheme[value];
					shape.__n5feceb66ffc86f38d952786c(448, ColorParser2.ParseColor(value));
					break;
				case 28:
					SetTokenAttribute(shape, 459, value);
					break;
				case 29:
					SetBooleanAttribute(shape, 505, value);
					break;
				case 30:
					shape.__n5feceb66ffc86f38d952786c(898, value);
					break;
				case 31:
					shape.__n5feceb66ffc86f38d952786c(4120, value);
					break;
				case 32:
					shape.__n5feceb66ffc86f38d952786c(909, value);
					break;
				case 33:
					SetBooleanAttribute(shape, 945, value);
					break;
				case 34:
					SetBooleanAttribute(shape, 956, value);
					break;
				case 35:
					SetBooleanAttribute(shape, 826, value);
					break;
				case 36:
					shape.__n5feceb66ffc86f38d952786c(772, ShapeEnumConverter.ParseBWMode(value));
					break;
				case 37:
					shape.__n5feceb66ffc86f38d952786c(773, ShapeEnumConverter.ParseBWMode(value));
					break;
				case 38:
					shape.__n5feceb66ffc86f38d952786c(774, ShapeEnumConverter.ParseBWMode(value));
					break;
				case 39:
					SetBooleanAttribute(shape, 948, value);
					break;
				case 40:
					SetBooleanAttribute(shape, 946, value);
					break;
				case 41:
					SetBooleanAttribute(shape, 947, value);
					break;
				case 42:
					ApplyShapeAttribute(shape, 915, value);
					break;
				case 43:
					shape.__n5feceb66ffc86f38d952786c(916, ShapeEnumConverter.ParseShapeHorizontalAlignment(value));
					break;
				case 44:
					// The start point is only stored here and is applied after the loop, together
					// with the end point.
					if (shape.ShapeType == WelriTec.Fields.Shape.ShapeType.Line)
						fromPoints = SplitShapeValues(value);
					break;
				case 45:
					if (shape.ShapeType == WelriTec.Fields.Shape.ShapeType.Line)
						toPoints = SplitShapeValues(value);
					break;
				case 46:
					ApplyWidthPercent(shape, value);
					break;
				case 47:
					{
						// The pairs are parsed from a fresh reader.jgs() read rather than from
						// value. A null result leaves key 899 unset.
						AttributePair[] pairs = ParseKeyValuePairs(reader.jgs());
						if (pairs != null)
							shape.__n5feceb66ffc86f38d952786c(899, pairs);
					}
					break;
				case 48:
					// The raw attribute text is stored as its UTF-8 bytes.
					shape.__n5feceb66ffc86f38d952786c(780, Encoding.UTF8.GetBytes(value));
					break;
				case 49:
					break;
				default:
					break;
			}
		}

		// line start point
		if (fromPoints != null)
		{
			// Each coordinate is applied only when IsCentimeter is true, so a start point whose X
			// fails that test leaves Left unchanged and can still set Top.
			if (fromPoints[0].IsCentimeter())
				shape.Left = fromPoints[0].GetPoints();
			if (fromPoints[1].IsCentimeter())
				shape.Top = fromPoints[1].GetPoints();
		}

		// line end point
		if (toPoints != null)
		{
			// These calls run after the start point has been applied, so Left and Top already hold
			// the start values when the helpers see the shape.
			ClampShapeLeft(toPoints[0], shape);
			ClampShapeTop(toPoints[1], shape);
		}

		// values inherited from the referenced shape type
		if (SupportUtils.HasText(shapeTypeName))
		{
			SetIntAttribute(shape, 4155, shapeTypeName);
		}
		else if (SupportUtils.HasText(typeReference))
		{
			// With only a reference, key 4155 is copied from the host's properties for that type
			// when the key is present. Otherwise the reference string itself is stored through
			// SetIntAttribute.
			ShapeAttributes typeProperties = host.GetShapeProperties(typeReference);
			if (typeProperties != null && typeProperties.HasKey(4155))
				shape.__n5feceb66ffc86f38d952786c(4155, typeProperties.GetAttr(4155));
			else
				SetIntAttribute(shape, 4155, typeReference);

			// Keys 120, 124, 125 and 828 are each copied only when the referenced type defines
			// them, so keys it lacks keep whatever the attributes set.
			if (typeProperties != null)
			{
				if (typeProperties.HasKey(120))
					shape.__n5feceb66ffc86f38d952786c(120, typeProperties.GetAttr(120));
				if (typeProperties.HasKey(124))
					shape.__n5feceb66ffc86f38d952786c(124, typeProperties.GetAttr(124));
				if (typeProperties.HasKey(125))
					shape.__n5feceb66ffc86f38d952786c(125, typeProperties.GetAttr(125));
				if (typeProperties.HasKey(828))
					shape.__n5feceb66ffc86f38d952786c(828, typeProperties.GetAttr(828));
			}
		}

		// With a name present, key 4124 comes from the name and Name from the id, if there is one.
		// Without a name, both come from the id. For example, name "A" with no id sets 4124 and
		// leaves Name unchanged.
		if (SupportUtils.HasText(shapeName))
		{
			SetIntAttribute(shape, 4124, shapeName);
			if (SupportUtils.HasText(shapeId))
				shape.Name = shapeId;
		}
		else if (SupportUtils.HasText(shapeId))
		{
			SetIntAttribute(shape, 4124, shapeId);
			shape.Name = shapeId;
		}

		// The shape is registered under its id before any child element is processed.
		if (SupportUtils.HasText(shapeId))
			host.RegisterShape(shapeId, shape);

		// child elements of the shape
		while (reader.jgy(elementName))
		{
			string childName = reader.jgq();
			int childIndex = -1;
			if (childName != null)
			{
				if (LookupTables.aiak == null)
				{
					Dictionary<string, int> childTable = new Dictionary<string, int>(23);
					childTable.Add(WelriTec.BookmarkStart.b("", stringKey), 0);
					childTable.Add(WelriTec.BookmarkStart.b("", stringKey), 1);
					childTable.Add(WelriTec.BookmarkStart.b("", stringKey), 2);
					childTable.Add(WelriTec.BookmarkStart.b("", stringKey), 3);
					childTable.Add(WelriTec.BookmarkStart.b("", stringKey), 4);
					childTable.Add(WelriTec.BookmarkStart.b("", stringKey), 5);
					childTable.Add(WelriTec.BookmarkStart.b("", stringKey), 6);
					childTable.Add(WelriTec.BookmarkStart.b("", stringKey), 7);
					childTable.Add(WelriTec.BookmarkStart.b("", stringKey), 8);
					childTable.Add(WelriTec.BookmarkStart.b("", stringKey), 9);
					childTable.Add(WelriTec.BookmarkStart.b("", stringKey), 10);
					childTable.Add(WelriTec.BookmarkStart.b("", stringKey), 11);
					childTable.Add(WelriTec.BookmarkStart.b("", stringKey), 12);
					childTable.Add(WelriTec.BookmarkStart.b("", stringKey), 13);
					childTable.Add(WelriTec.BookmarkStart.b("", stringKey), 14);
					childTable.Add(WelriTec.BookmarkStart.b("", stringKey), 15);
					childTable.Add(WelriTec.BookmarkStart.b("", stringKey), 16);
					childTable.Add(WelriTec.BookmarkStart.b("", stringKey), 17);
					childTable.Add(WelriTec.BookmarkStart.b("", stringKey), 18);
					childTable.Add(WelriTec.BookmarkStart.b("", stringKey), 19);
					childTable.Add(WelriTec.BookmarkStart.b("", stringKey), 20);
					childTable.Add(WelriTec.BookmarkStart.b("", stringKey), 21);
					childTable.Add(WelriTec.BookmarkStart.b("", stringKey), 22);
					LookupTables.aiak = childTable;
				}
				if (!LookupTables.aiak.TryGetValue(childName, out childIndex))
					childIndex = -1;
			}

			switch (childIndex)
			{
				case 0:
					WriteShapeData(shape, host);
					break;
				case 1:
					host.__n6f4b6612125fb3a0daecd279();
					break;
				case 2:
					ApplyShapeAttributes(shape, host);
					break;
				case 3:
					ApplyShapeStyle(shape, host);
					break;
				case 4:
				case 5:
					// Both child names apply only to non-group shapes. The cast assumes that every
					// non-group ShapeBase reaching here is a ShapeObject, otherwise it throws
					// InvalidCastException.
					if (!shape.IsGroup)
					{
						global::ShapeObject shapeObject = (global::ShapeObject)shape;
						ApplyPictureStyle(shapeObject, host);
						// A non-primitive shape that ends up holding an image gets key 4155 set to
						// a fixed string.
						if (shapeObject.HasImage && shape.ShapeType == WelriTec.Fields.Shape.ShapeType.NonPrimitive)
							SetIntAttribute(shape, 4155, WelriTec.BookmarkStart.b("", stringKey));
					}
					break;
				case 6:
					WriteShapeProperties(shape, reader);
					break;
				case 7:
					WriteShapeProperties2(shape, reader);
					break;
				case 8:
					WriteShapeLayoutProperties(shape, reader);
					break;
				case 9:
					WriteShapeStyles(shape, reader);
					break;
				case 10:
					WritePositionAttributes(shape, reader);
					break;
				case 11:
					WriteShapeOptions(shape, reader);
					break;
				case 12:
					WriteShapeItems(shape, reader);
					break;
				case 13:
					WriteShapeAttributes(shape, reader);
					break;
				case 14:
					WriteShapeElement(host, shape);
					break;
				case 15:
					WriteShapeStyle(shape, reader);
					break;
				case 16:
					WriteShapeExtras(shape, reader);
					break;
				case 17:
					ApplyBorderStyle(shape, reader);
					break;
				case 18:
					// This child only sets key 4099 to true, and its content is not read here.
					shape.__n5feceb66ffc86f38d952786c(4099, true);
					break;
				case 19:
					// Four child names share ApplyBorderWidth, and each writes its own key from
					// 4106 to 4109.
					ApplyBorderWidth(shape, 4106, reader);
					break;
				case 20:
					ApplyBorderWidth(shape, 4107, reader);
					break;
				case 21:
					ApplyBorderWidth(shape, 4108, reader);
					break;
				case 22:
					ApplyBorderWidth(shape, 4109, reader);
					break;
				default:
					// In a group, an unmatched child is imported as a nested shape. A text box
					// contributes its InternerTextbox instead of the shape, and a null result adds
					// nothing. In a shape that is not a group, the child is passed to the
					// argument-free reader.jgy().
					if (shape.ShapeType == WelriTec.Fields.Shape.ShapeType.Group)
					{
						// shapes nested in a group
						WelriTec.Fields.Shape.ShapeBase child = ImportShapeByName(host, true);
						if (child != null)
						{
							if (child.ShapeType == WelriTec.Fields.Shape.ShapeType.TextBox)
							{
								WelriTec.Fields.TextBox textbox = (child as global::ShapeObject).InternerTextbox;
								shape.ChildObjects.Add(textbox);
							}
							else
							{
								shape.ChildObjects.Add(child);
							}
						}
					}
					else
					{
						reader.jgy();
					}
					break;
			}
		}

		// us() runs only when ur() returns true after all children have been read.
		if (shape.ur())
			shape.us();
	}
}
