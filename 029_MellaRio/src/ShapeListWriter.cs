/*
 * Writes an XML document of picture shapes taken from the workbook's existing header/footer shape
 * collection, passing one XmlTextWriter down through every helper. WriteShapes is the entry point:
 * it opens a root Chart element, writes a header block and a layout block, then one element per
 * shape, closes the root and flushes. Each shape element gets its relation id from the package
 * writer's DefinedNames.FormatIds table and an anchor string that ends with a running counter. The
 * counter is kept on the instance, so calling WriteShapes again on the same object continues the
 * numbering instead of restarting at 1.
 */
using System.Xml;

internal class ShapeListWriter
{
	private PackageWriter4 packageWriter;

	private int startId;

	/// <summary>
	/// Starts at 1 and goes up once per BuildShapeAnchor call, so the first shape's anchor ends in
	/// 1 and the second in 2.
	/// </summary>
	private int shapeCounter = 1;

	internal ShapeListWriter(PackageWriter4 writer)
	{
		packageWriter = writer;
		// Reads the starting id from the package's content registry once, when the object is
		// built.
		startId = packageWriter.ContentRegistry.adbc().rii();
	}

	internal void WriteShapes(XmlTextWriter writer)
	{
		writer.WriteStartElement("Chart");
		writer.WriteAttributeString("", "w14", null, "");
		writer.WriteAttributeString("", "w", null, "");
		writer.WriteAttributeString("", "mc", null, "");
		WriteHeader(writer);
		WriteLayout(writer);
		// Shapes are written in collection order, from index 0; an empty collection gives a root
		// holding only the header and layout blocks.
		ShapeCollection shapes = packageWriter.Workbook.jwz().GetExistingHeaderFooterShapes();
		for (int index = 0; index < shapes.Count; index++)
		{
			// The cast requires every item to be a PictureShape; an item of any other type throws
			// InvalidCastException.
			PictureShape shape = (PictureShape)shapes.trj(index);
			WriteShape(writer, shape);
		}
		writer.WriteEndElement();
		// Flush pushes buffered output to the underlying stream without closing the writer, which
		// stays with the caller.
		writer.Flush();
	}

	private void WriteHeader(XmlTextWriter writer)
	{
		writer.WriteStartElement("chartSpace", null);
		writer.WriteAttributeString("xmlns", null, "");
		writer.WriteStartElement("date1904", null);
		writer.WriteAttributeString("val", null, "");
		writer.WriteAttributeString("", "");
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private void WriteLayout(XmlTextWriter writer)
	{
		writer.WriteStartElement("", null);
		writer.WriteAttributeString("", "");
		writer.WriteAttributeString("", "");
		writer.WriteAttributeString("", null, "");
		writer.WriteAttributeString("", null, "");
		writer.WriteAttributeString("", "");
		writer.WriteAttributeString("", "");
		writer.WriteAttributeString("", "");
		writer.WriteStartElement("", null);
		writer.WriteAttributeString("", "");
		writer.WriteEndElement();
		WriteSettingList(writer);
		writer.WriteStartElement("", null);
		writer.WriteAttributeString("", null, "");
		writer.WriteAttributeString("", "");
		writer.WriteAttributeString("", null, "");
		writer.WriteEndElement();
		// The layout block ends with the enabled form of the flag, while every shape ends with the
		// disabled form.
		WriteFlag(writer, true);
		writer.WriteEndElement();
	}

	private void WriteFlag(XmlTextWriter writer, bool enabled)
	{
		writer.WriteStartElement("", null);
		writer.WriteAttributeString("", null, "");
		if (enabled)
		{
			writer.WriteAttributeString("", "");
		}
		else
		{
			writer.WriteAttributeString("", "");
		}
		writer.WriteEndElement();
	}

	private void WriteSettingList(XmlTextWriter writer)
	{
		writer.WriteStartElement("", null);
		WriteSetting(writer, "");
		WriteSetting(writer, "");
		WriteSetting(writer, "");
		WriteSetting(writer, "");
		WriteSetting(writer, "");
		WriteSetting(writer, "");
		WriteSetting(writer, "");
		WriteSetting(writer, "");
		WriteSetting(writer, "");
		WriteSetting(writer, "");
		WriteSetting(writer, "");
		WriteSetting(writer, "");
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes one element with a single attribute set to value; WriteSettingList calls it twelve
	/// times in a fixed order.
	/// </summary>
	private void WriteSetting(XmlTextWriter writer, string value)
	{
		writer.WriteStartElement("", null);
		writer.WriteAttributeString("", value);
		writer.WriteEndElement();
	}

	private void WriteShape(XmlTextWriter writer, PictureShape shape)
	{
		writer.WriteStartElement("", null);
		writer.WriteAttributeString("", shape.Key());
		writer.WriteAttributeString("", "");
		writer.WriteAttributeString("", BuildShapeAnchor(shape));
		writer.WriteStartElement("", null);
		// The value is looked up using the shape's PartCount result as the key, and the cast
		// expects the stored entry to be a string.
		string relationId = (string)packageWriter.DefinedNames.FormatIds[shape.PartCount()];
		writer.WriteAttributeString("", null, relationId);
		// Each of the four edge values is written only when it is positive, multiplied by 65536
		// and formatted invariantly, so 0.25 becomes 16384; a zero or negative value writes no
		// attribute.
		if (shape.Handle().Leading() > 0.0)
		{
			writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(shape.Handle().Leading() * 65536.0) + "");
		}
		if (shape.Handle().Trailing() > 0.0)
		{
			writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(shape.Handle().Trailing() * 65536.0) + "");
		}
		if (shape.Handle().Bottom() > 0.0)
		{
			writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(shape.Handle().Bottom() * 65536.0) + "");
		}
		if (shape.Handle().Hanging() > 0.0)
		{
			writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(shape.Handle().Hanging() * 65536.0) + "");
		}
		writer.WriteEndElement();
		WriteFlag(writer, false);
		writer.WriteEndElement();
	}

	private string BuildShapeAnchor(DrawingObject shape)
	{
		// Joins ResolveWidth, GetFrozenExtent, the invariant-formatted pixel width and height, and
		// finally the current counter.
		string result = "" + shape.ResolveWidth() + "" + shape.GetFrozenExtent() + "" + EnumTextConverter2.ToInvariantString(shape.GetWidthPixels()) + "" + EnumTextConverter2.ToInvariantString(shape.GetHeightPixels()) + "" + shapeCounter + "";
		// Because the counter goes up here, each anchor must be built exactly once per shape to
		// keep the numbering in step with the shapes.
		shapeCounter++;
		return result;
	}
}
