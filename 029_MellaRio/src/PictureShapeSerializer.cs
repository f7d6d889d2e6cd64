/*
 * Writes bitmap picture shapes into a worksheet's drawing XML as DrawingML anchors holding a pic
 * element. Serialize chooses the anchor form. It uses oneCellAnchor for a flagged ExcelPicture
 * outside chart sheets. Otherwise it writes a two-point anchor whose name and prefix depend on
 * whether the owning sheet is an XlsWorksheet. The pic element is then built in a fixed order:
 * non-visual properties and locks, then blipFill, then spPr. GetRelationId links each picture to
 * its image part through the drawing's shape relations, registering a new relation when needed.
 * Stored streams on the shape (shape properties, blip sub-nodes, source rectangle) are copied
 * verbatim in place of the generated markup.
 */
using MellaRio.Core.Spreadsheet.Shapes;
using System.Globalization;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using System;
using System.Drawing;
using MellaRio;
using System.Xml;
using MellaRio.Core.Spreadsheet;

internal class PictureShapeSerializer : ShapeXmlWriter
{
	// Methods
	public override void Serialize(XmlWriter writer, XlsShape shape, WorksheetPartWriter partWriter, RelationsCollection relations)
	{
		XlsBitmapShape imageShape = null;
		string relationId;
		bool shapeInChart;
		bool shapeInNewSheet;
		string anchorName;
		string anchorNamespace;
		int size;
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		// Only XlsBitmapShape instances are accepted; any other shape makes the cast yield null,
		// and the call throws before anything is written.
		imageShape = shape as XlsBitmapShape;
		if (imageShape == null)
		{
			throw new ArgumentOutOfRangeException("shape");
		}
		partWriter.GetContext();
		// Resolving the id may add an entry for the image target to the part's shape relations;
		// the id is then passed down to the blip element.
		relationId = GetRelationId(partWriter, imageShape, relations);
		shapeInChart = shape.Worksheet is ChartSheet;
		// shapeInNewSheet is true whenever the owning sheet is not an XlsWorksheet, and it selects
		// the anchor element name and prefix used below.
		shapeInNewSheet = shape.Worksheet as XlsWorksheet == null;
		if (!shapeInNewSheet)
		{
			anchorName = "twoCellAnchor";
			anchorNamespace = "xdr";
		}
		else
		{
			anchorName = "";
			anchorNamespace = "";
		}
		// One-cell anchoring keeps only the top-left cell plus a fixed extent, and applies just to
		// ExcelPicture shapes on non-chart sheets whose client anchor has the flag set.
		if (shape is ExcelPicture && !shapeInChart && shape.ClientAnchor != null && shape.ClientAnchor.GetUnusedFlag())
		{
			writer.WriteStartElement("oneCellAnchor", "xdr");
			WriteCellAnchor(writer, "from", shape.LeftColumn, shape.LeftColumnOffset, shape.TopRow, shape.TopRowOffset, shape.Worksheet, "xdr");
			writer.WriteStartElement("ext", "xdr");
			// Width and height are converted to EMU and truncated by the int cast, e.g. a
			// converted width of 952500.7 is written as cx="952500".
			size = (int)UnitConverter.ConvertLength(shape.Width, MeasureUnits.EMU);
			writer.WriteAttributeString("cx", size.ToString());
			size = (int)UnitConverter.ConvertLength(shape.Height, MeasureUnits.EMU);
			writer.WriteAttributeString("cy", size.ToString());
			writer.WriteEndElement();
			// For worksheets anchorNamespace is "xdr", so the five-argument overload also appends
			// clientData after pic; for other sheets it is empty and none is written.
			this.SerializePicture(writer, imageShape, relationId, partWriter, anchorNamespace);
			writer.WriteEndElement();
			// Returning here keeps the two-cell anchor below from also being emitted.
			return;
		}
		writer.WriteStartElement(anchorName, anchorNamespace);
		if (!shapeInNewSheet)
		{
			writer.WriteAttributeString("", GetName(imageShape));
		}
		WriteCellAnchor(writer, "from", shape.LeftColumn, shape.LeftColumnOffset, shape.TopRow, shape.TopRowOffset, shape.Worksheet, anchorNamespace);
		// The second anchor point uses the right column and bottom row with their offsets, so the
		// picture spans between the two cells.
		WriteCellAnchor(writer, "", shape.RightColumn, shape.RightColumnOffset, shape.BottomRow, shape.BottomRowOffset, shape.Worksheet, anchorNamespace);
		this.SerializePicture(writer, imageShape, relationId, partWriter, anchorNamespace);
		writer.WriteEndElement();
	}
	/// <summary>
	/// Unlike the overload below, this one derives the prefix and relation id itself and never
	/// writes clientData.
	/// </summary>
	internal void SerializePicture(XmlWriter writer, XlsBitmapShape pictureShape, WorksheetPartWriter partWriter, RelationsCollection relations)
	{
		string macro;
		bool shapeInNewSheet;
		string pictureNamespace;
		string relationId;
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (pictureShape == null)
		{
			throw new ArgumentNullException("pictureShape");
		}
		shapeInNewSheet = pictureShape.Worksheet as XlsWorksheet == null;
		if (!shapeInNewSheet)
		{
			pictureNamespace = "xdr";
		}
		else
		{
			pictureNamespace = "";
		}
		// GetRelationId may add a relation to the part's shape relations as a side effect.
		relationId = GetRelationId(partWriter, pictureShape, relations);
		writer.WriteStartElement("pic", pictureNamespace);
		macro = pictureShape.Macro;
		// The macro attribute is skipped only for null; an empty macro string is still written.
		if (macro != null)
		{
			writer.WriteAttributeString("", macro);
		}
		this.SerializeNonVisualPictureProperties(writer, pictureShape, partWriter, pictureNamespace);
		this.SerializeBlipFill(writer, pictureShape, relationId, pictureNamespace);
		this.SerializeShapeProperties(writer, pictureShape, pictureNamespace);
		writer.WriteEndElement();
	}
	/// <summary>
	/// Used by Serialize, where the caller already has the relation id and prefix; a null or empty
	/// id is rejected before anything is written.
	/// </summary>
	internal void SerializePicture(XmlWriter writer, XlsBitmapShape pictureShape, string relationId, WorksheetPartWriter partWriter, string pictureNamespace)
	{
		string macro;
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (pictureShape == null)
		{
			throw new ArgumentNullException("pictureShape");
		}
		if (relationId == null || relationId.Length == 0)
		{
			throw new ArgumentOutOfRangeException("");
		}
		writer.WriteStartElement("pic", pictureNamespace);
		macro = pictureShape.Macro;
		if (macro != null)
		{
			writer.WriteAttributeString("", macro);
		}
		this.SerializeNonVisualPictureProperties(writer, pictureShape, partWriter, pictureNamespace);
		this.SerializeBlipFill(writer, pictureShape, relationId, pictureNamespace);
		this.SerializeShapeProperties(writer, pictureShape, pictureNamespace);
		writer.WriteEndElement();
		// clientData is written as a sibling after pic inside the enclosing anchor, and only for
		// the xdr prefix.
		if (pictureNamespace == "xdr")
		{
			writer.WriteStartElement("clientData", "xdr");
			writer.WriteEndElement();
		}
	}
	private void SerializeShapeProperties(XmlWriter writer, XlsBitmapShape pictureShape, string pictureNamespace)
	{
		int left;
		int top;
		int width;
		int height;
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (pictureShape == null)
		{
			throw new ArgumentNullException("pictureShape");
		}
		// A stored properties stream replaces all generated spPr content, including the transform
		// and preset geometry.
		if (pictureShape.ShapePropertiesStream != null)
		{
			WorksheetXmlWriter5.CopyNodes(writer, pictureShape.ShapePropertiesStream, null);
			return;
		}
		writer.WriteStartElement("spPr", pictureNamespace);
		// An uninitialized shape gets a fixed default transform. Otherwise the extent comes from
		// the child anchor, e.g. Left 100 and Right 400 give width 300.
		if (!pictureShape.isInitialized)
		{
			WriteTransform(writer, "xfrm", string.Empty, 0, 1, 2076450, 1557338, pictureShape);
		}
		else
		{
			left = pictureShape.ChildAnchor.Left;
			top = pictureShape.ChildAnchor.Top;
			width = pictureShape.ChildAnchor.Right - pictureShape.ChildAnchor.Left;
			height = pictureShape.ChildAnchor.Bottom - pictureShape.ChildAnchor.Top;
			WriteTransform(writer, "xfrm", string.Empty, left, top, width, height, pictureShape);
		}
		// The preset geometry follows xfrm inside spPr, matching the order it is written in.
		WriteCNvSpPrPrstGeom(writer, ExcelShapeType.Picture);
		writer.WriteEndElement();
	}
	private void SerializeNonVisualPictureProperties(XmlWriter writer, XlsBitmapShape pictureShape, WorksheetPartWriter partWriter, string pictureNamespace)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (pictureShape == null)
		{
			throw new ArgumentNullException("pictureShape");
		}
		writer.WriteStartElement("", pictureNamespace);
		// The base class writes the non-visual drawing properties first; the picture locks follow
		// inside the same element.
		base.WriteNVShapePr(writer, pictureShape, partWriter, pictureNamespace);
		this.SerializePictureLocks(writer, pictureShape, pictureNamespace);
		writer.WriteEndElement();
	}
	private void SerializePictureLocks(XmlWriter writer, XlsBitmapShape pictureShape, string pictureNamespace)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (pictureShape == null)
		{
			throw new ArgumentNullException("pictureShape");
		}
		writer.WriteStartElement("", pictureNamespace);
		writer.WriteStartElement("", "");
		writer.WriteAttributeString("", "");
		writer.WriteEndElement();
		writer.WriteEndElement();
	}
	private void SerializeCrop(XmlWriter writer, XlsBitmapShape pictureShape, string pictureNamespace)
	{
		int cropTopOffset;
		int cropBottomOffset;
		int cropLeftOffset;
		int cropRightOffset;
		cropTopOffset = pictureShape.CropTopOffset;
		cropBottomOffset = pictureShape.CropBottomOffset;
		cropLeftOffset = pictureShape.CropLeftOffset;
		cropRightOffset = pictureShape.CropRightOffset;
		// No srcRect is written when all four offsets are zero. Otherwise only positive offsets
		// become attributes, e.g. left 5000 and top -200 give just l="5000".
		if (cropTopOffset == 0 && cropBottomOffset == 0 && cropLeftOffset == 0 && cropRightOffset == 0)
		{
			return;
		}
		writer.WriteStartElement("srcRect", pictureNamespace);
		if (cropLeftOffset > 0)
		{
			writer.WriteAttributeString("l", cropLeftOffset.ToString(CultureInfo.InvariantCulture));
		}
		if (cropTopOffset > 0)
		{
			writer.WriteAttributeString("t", cropTopOffset.ToString(CultureInfo.InvariantCulture));
		}
		if (cropRightOffset > 0)
		{
			writer.WriteAttributeString("r", cropRightOffset.ToString(CultureInfo.InvariantCulture));
		}
		if (cropBottomOffset > 0)
		{
			writer.WriteAttributeString("b", cropBottomOffset.ToString(CultureInfo.InvariantCulture));
		}
		writer.WriteEndElement();
	}
	private void SerializeBlipFill(XmlWriter writer, XlsBitmapShape pictureShape, string relationId, string pictureNamespace)
	{
		string transColor;
		Color color;
		int argb;
		byte alpha;
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (pictureShape == null)
		{
			throw new ArgumentNullException("pictureShape");
		}
		if (relationId == null || relationId.Length == 0)
		{
			throw new ArgumentOutOfRangeException("");
		}
		writer.WriteStartElement("blipFill", pictureNamespace);
		writer.WriteStartElement("blip", "");
		writer.WriteAttributeString("embed", string.Empty, relationId);
		// Stored blip sub-nodes take precedence. A duotone is written only when both ColorFrom and
		// ColorTo are set; if either is Color.Empty, the blip gets no children.
		if (pictureShape.BlipSubNodesStream != null)
		{
			WorksheetXmlWriter5.CopyNodes(writer, pictureShape.BlipSubNodesStream, "");
		}
		else if (pictureShape.ColorFrom != Color.Empty && pictureShape.ColorTo != Color.Empty)
		{
			writer.WriteStartElement("duotone", "");
			writer.WriteStartElement("", "");
			writer.WriteStartElement("prstClr", "");
			color = pictureShape.ColorFrom;
			argb = color.ToArgb();
			transColor = argb.ToString("", CultureInfo.InvariantCulture).Substring(2);
			writer.WriteAttributeString("val", transColor);
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteStartElement("", "");
			writer.WriteStartElement("prstClr", "");
			color = pictureShape.ColorTo;
			argb = color.ToArgb();
			transColor = argb.ToString("", CultureInfo.InvariantCulture).Substring(2);
			writer.WriteAttributeString("val", transColor);
			writer.WriteStartElement("alpha", "");
			color = pictureShape.ColorTo;
			// Only ColorTo contributes an alpha, written as its byte value 0 to 255, e.g. a fully
			// opaque color gives val="255".
			alpha = color.A;
			writer.WriteAttributeString("val", alpha.ToString());
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
		// Crop markup follows the closed blip; a stored source rectangle stream replaces the crop
		// computed from the shape's offsets.
		if (pictureShape.SourceRectStream == null)
		{
			this.SerializeCrop(writer, pictureShape, "");
		}
		else
		{
			WorksheetXmlWriter5.CopyNodes(writer, pictureShape.SourceRectStream, "");
		}
		writer.WriteStartElement("", "");
		writer.WriteElementString("noFill", "", string.Empty);
		writer.WriteEndElement();
		writer.WriteEndElement();
	}
	/// <summary>
	/// Always throws; this writer does not read pictures back.
	/// </summary>
	public override void Deserialize(XmlWriter writer, Type editAsType)
	{
		throw new Exception("There are unparsed elements.");
	}
	public string GetRelationId(WorksheetPartWriter partWriter, XlsBitmapShape pictureShape, RelationsCollection relations)
	{
		RelationsCollection shapeRelations;
		string bitmapPath;
		string relationId;
		int relationIdIndex;
		if (partWriter == null)
		{
			throw new ArgumentNullException("");
		}
		if (pictureShape == null)
		{
			throw new ArgumentNullException("");
		}
		// Lookup order: an existing relation to the same image, then the shape's stored id, then a
		// freshly generated id.
		shapeRelations = partWriter.GetShapeRelations();
		// BlipId is one-based while the image path index is zero-based, so BlipId 3 reads image
		// index 2; the path gets a leading slash before it is compared with relation targets.
		bitmapPath = "/" + partWriter.GetContext().GetImagePath((int)pictureShape.BlipId - 1);
		// Reusing a relation with the same target lets several pictures of one image share a
		// single id.
		relationId = shapeRelations.FindRelationByTarget(bitmapPath);
		if (relationId == null && !string.IsNullOrEmpty(pictureShape.RelationId))
		{
			relationId = pictureShape.RelationId;
			// A taken stored id is advanced by parsing the text after its first three characters,
			// e.g. rId4 taken and rId5 free yields rId5. The loop stops once the id is free or the
			// suffix does not parse.
			while (shapeRelations.Contains(relationId) && int.TryParse(relationId.Substring(3), out relationIdIndex))
			{
				relationId = "rId" + (relationIdIndex + 1);
			}
			shapeRelations[relationId] = new NamedFlag(bitmapPath, "");
		}
		// Reached when no relation matched and the shape has no stored id, so a new id is
		// generated and registered.
		if (relationId == null)
		{
			relationId = shapeRelations.GenerateRelationId();
			shapeRelations[relationId] = new NamedFlag(bitmapPath, "");
		}
		return relationId;
	}

}
