/*
 * Writes a bitmap shape's element and registers its picture as a package relationship. The public
 * override writes the shape's identifiers, a style list from AddShapeStyle, fixed attributes (two
 * more for bordered shapes) and a child element. It then calls two further overloads for the inner
 * content before closing. A separate override resolves the picture to a package part and returns a
 * new relation id.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal class ShapeListBuilder : BitmapShapeXmlWriter
{
	public override void __n5feceb66ffc86f38d952786c(XmlWriter writer, XlsShape shape, SpreadsheetPartWriter partWriter, RelationsCollection relations)
	{
		int key = 4;
		writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		// Computed before the id but written after it, so the attribute order is id, then this
		// '#'-prefixed value.
		string spid = '#' + string.Format(RecordTableEnumerator.b("", key), shape.InnerSpRecord.dte());
		string id = string.Format(RecordTableEnumerator.b("", key), shape.ShapeId);
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), id);
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), spid);
		List<string> styles = new List<string>();
		AddShapeStyle(styles, shape);
		ShapeXmlWriter2.__n5feceb66ffc86f38d952786c(writer, styles);
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		if (shape.HasBorder)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
			writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		}
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null);
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		writer.WriteEndElement();
		// These overloads run before the closing call, so whatever they write lands inside the
		// shape element.
		this.__n5feceb66ffc86f38d952786c(writer, shape, partWriter, string.Empty, true, relations);
		this.__n5feceb66ffc86f38d952786c(writer, shape, RecordTableEnumerator.b("", key));
		writer.WriteEndElement();
	}

	protected override void __n5feceb66ffc86f38d952786c(XmlWriter writer, XlsShape shape)
	{
		int key = 14;
		// Base content is written first so these elements follow it. The IsDDE and IsCamera flags
		// each add an empty element when set, and the reference range is written only when
		// non-empty.
		base.__n5feceb66ffc86f38d952786c(writer, shape);
		writer.WriteElementString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		writer.WriteElementString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), string.Empty);
		XlsBitmapShape bitmapShape = shape as XlsBitmapShape;
		if (bitmapShape.IsDDE)
		{
			writer.WriteElementString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null);
		}
		if (bitmapShape.IsCamera)
		{
			writer.WriteElementString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null);
		}
		if (!string.IsNullOrEmpty(bitmapShape.RefRange))
		{
			writer.WriteElementString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), bitmapShape.RefRange);
		}
	}

	/// <summary>
	/// Appends one fixed entry, then left, top, width and height in that order, and the caller
	/// passes the list on in that order.
	/// </summary>
	public static void AddShapeStyle(List<string> styles, XlsShape shape)
	{
		int key = 11;
		styles.Add(RecordTableEnumerator.b("", key));
		AddStyleValue(styles, RecordTableEnumerator.b("", key), shape.Left);
		AddStyleValue(styles, RecordTableEnumerator.b("", key), shape.Top);
		AddStyleValue(styles, RecordTableEnumerator.b("", key), shape.Width);
		AddStyleValue(styles, RecordTableEnumerator.b("", key), shape.Height);
	}

	private static void AddStyleValue(List<string> styles, string name, int value)
	{
		int key = 10;
		// Each value is converted by UnitConverter.tcj to points and rounded to two decimals, so a
		// converted 12.3456 becomes 12.35.
		double points = Math.Round(UnitConverter.tcj((double)value, MeasureUnits.Point), 2);
		styles.Add(string.Format(RecordTableEnumerator.b("", key), name, points));
	}

	/// <summary>
	/// Throws for a null shape. Otherwise it uses the picture's RawFormat when keepOriginalFormat
	/// is true, PNG otherwise, and passes that format to the package before the lookup.
	/// </summary>
	protected override string __n5feceb66ffc86f38d952786c(XlsShape shape, SpreadsheetPartWriter partWriter, bool keepOriginalFormat, RelationsCollection relations)
	{
		int key = 6;
		if (shape == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		XlsBitmapShape bitmapShape = shape as XlsBitmapShape;
		Image picture = bitmapShape.Picture;
		int blipId = (int)bitmapShape.BlipId;
		ImageFormat format;
		if (keepOriginalFormat)
		{
			format = picture.RawFormat;
		}
		else
		{
			format = ImageFormat.Png;
		}
		AnchorInfo package = partWriter.Package;
		partWriter.Package.aiua(format);
		// BlipId is one-based and the lookup is zero-based, so a BlipId of 3 reads entry 2.
		string target = package.aivj(blipId - 1);
		string relationId = relations.GenerateRelationId();
		// A target with the tested prefix has a substring replaced, and any other target gets a
		// leading '/'. Either way the freshly generated id keys the entry and is returned.
		if (target.StartsWith(RecordTableEnumerator.b("", key)))
		{
			target = target.Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
			relations[relationId] = new NamedFlag(target, RecordTableEnumerator.b("", key));
		}
		else
		{
			relations[relationId] = new NamedFlag('/' + target, RecordTableEnumerator.b("", key));
		}
		return relationId;
	}
}
