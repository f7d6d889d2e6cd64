/*
 * Serializes a bitmap shape as an anchor element in spreadsheet drawing XML. WriteShape sets the
 * anchor's id, type, a style built from the shape's position and size, and namespace declarations,
 * then calls the base property and client-data writers. The overridden hooks add picture-specific
 * non-visual elements and register the picture as an image relationship.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.Shapes.Properties;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes.Autoshapes;
using MellaRio.Core.Spreadsheet.Comments;
using MellaRio.Core.Converter.Spreadsheet.Exceptions;
using MellaRio.Core.Spreadsheet.Chart;
using MellaRio.Core.Spreadsheet.OleObject;
using MellaRio.Core.Regular;
using MellaRio.Collections;
using MellaRio.Core;
using MellaRio.Charts;
using MellaRio;

internal class ShapeXmlWriter : ShapeWriterBase
{
	public override void WriteShape(XmlWriter writer, XlsShape shape, PackageContext context, RelationsCollection relations)
	{
		string value;
		string value2;
		List<string> list;
		writer.WriteStartElement("oneCellAnchor", "xdr");
		// The type attribute is a hash sign followed by the instance value of the shape's inner
		// record.
		value = "#" + string.Format("{0}", shape.InnerSpRecord.GetInstance());
		value2 = string.Format("{0}", shape.ShapeId);
		writer.WriteAttributeString("id", value2);
		writer.WriteAttributeString("type", value);
		list = new List<string>();
		AddTransformValues(list, shape);
		ShapeXmlWriterBase.WriteStyle(writer, list);
		writer.WriteAttributeString("mc:Ignorable", "a14 a15");
		writer.WriteAttributeString("xmlns:a", "http://schemas.openxmlformats.org/drawingml/2006/main");
		writer.WriteAttributeString("xmlns:c", "http://schemas.openxmlformats.org/drawingml/2006/chart");
		writer.WriteAttributeString("xmlns:r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
		writer.WriteAttributeString("xmlns:xdr", "http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing");
		writer.WriteStartElement("xdr", "from", null);
		writer.WriteAttributeString("r:embed", "xdr:pic");
		// The from element is closed here only for bordered shapes; otherwise the properties below
		// are written inside it.
		if (shape.HasBorder)
		{
			writer.WriteEndElement();
		}
		WriteProperties(writer, shape, context, string.Empty, true, relations);
		WriteClientData(writer, shape, "xdr");
		writer.WriteEndElement();
	}

	protected override void WriteNonVisualProperties(XmlWriter writer, XlsShape shape)
	{
		// Base output comes first, then nvPr and cNvFrPr; the DDE and camera checks are
		// independent, so a shape with both flags gets both elements.
		base.WriteNonVisualProperties(writer, shape);
		writer.WriteElementString("nvPr", "xdr", null);
		writer.WriteElementString("cNvFrPr", "xdr", string.Empty);
		XlsBitmapShape xlsBitmapShape = shape as XlsBitmapShape;
		if (xlsBitmapShape.IsDDE)
		{
			writer.WriteElementString("cNvSpPr", "xdr", null);
		}
		if (xlsBitmapShape.IsCamera)
		{
			writer.WriteElementString("cNvCxnSpPr", "xdr", null);
		}
	}

	public static void AddTransformValues(List<string> values, XlsShape shape)
	{
		// Order is fixed: the leading "a", then left and top as "off" points, then width and
		// height as "ext" points.
		values.Add("a");
		AddPoint(values, "off", shape.Left);
		AddPoint(values, "off", shape.Top);
		AddPoint(values, "ext", shape.Width);
		AddPoint(values, "ext", shape.Height);
	}

	private static void AddPoint(List<string> values, string name, int size)
	{
		double value;
		// The size is converted to points and rounded to two decimals; name fills x and value
		// fills y, so "ext" with 12.5 gives x="ext" y="12.5".
		value = Math.Round(HeapBuffers.ConvertToUnits((double)size, MeasureUnits.Point), 2);
		string item = " x=\"{0}\" y=\"{1}\"";
		values.Add(string.Format(item, name, value));
	}

	protected override string GetImageRelationId(XlsShape shape, PackageContext context, bool keepRawFormat, RelationsCollection relations)
	{
		Image image;
		int blipId;
		ImageFormat imageFormat;
		ImagePartStore imagePartStore;
		string text;
		string text2;
		if (shape == null)
		{
			throw new ArgumentNullException("shape");
		}
		XlsBitmapShape xlsBitmapShape = shape as XlsBitmapShape;
		image = xlsBitmapShape.Picture;
		blipId = (int)xlsBitmapShape.BlipId;
		ImageFormat rawFormat;
		// Without keepRawFormat the picture is registered as PNG.
		if (keepRawFormat)
		{
			rawFormat = image.RawFormat;
		}
		else
		{
			rawFormat = ImageFormat.Png;
		}
		imageFormat = rawFormat;
		imagePartStore = context.GetImageStore();
		context.GetImageStore().AddFormat(imageFormat);
		// The store index is one below the blip id, so BlipId 3 reads index 2.
		text = imagePartStore.GetImagePath(blipId - 1);
		text2 = relations.GenerateRelationId();
		// The relationship targets the image path with a leading slash; its generated id is
		// returned.
		relations[text2] = new NameValuePair("/" + text, "image");
		return text2;
	}
}
