/*
 * Turns drawing shapes from a Word binary document into picture entries appended to a PictureList.
 * ExportShapePicture works from a shape's option tables: it reads a one-based picture index, finds
 * the matching Shape in the main drawing's shape tree and takes its position and size from the
 * layout bounds. ExportGroupedShapes works from character modifiers: it reads an offset into the
 * data stream, parses the shape container stored there and takes its size from the picture header.
 * Both get picture bytes through ReadBlipBytes. When a BlipFactory is supplied, the bytes become
 * an image object; otherwise they are stored as base64 alternate text with a file name.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;
using LanvoDex.General.Paper.Word.Doc.Structures.ODRAW;

internal class WordPictureExtractor
{
	/// <summary>
	/// Property id whose presence in any option table makes HasTextEffect true, so
	/// ExportGroupedShapes skips the shape.
	/// </summary>
	private const int TextPropertyId = 192;
	/// <summary>
	/// Property id whose value is a one-based picture index; ExportShapePicture subtracts 1 before
	/// searching the shape tree.
	/// </summary>
	private const int BlipIndexPropertyId = 260;

	/// <summary>
	/// Culture passed to every Convert.ToString call on sizes and offsets, so decimals are written
	/// the same way whatever the thread culture is.
	/// </summary>
	internal static CultureInfo NumberCulture = CultureInfo.CreateSpecificCulture(PdfNamedAction.b("", 7));

	/// <summary>
	/// Scans the five option tables in a fixed order, skipping null ones, and returns true at the
	/// first property with TextPropertyId; returns false when all tables are null or none match.
	/// </summary>
	private static bool HasTextEffect(PieceTable options)
	{
		if (options.GetPrimaryOptions() != null)
		{
			foreach (PropertyItem item in options.GetPrimaryOptions().GetPropertyTable().GetItems())
			{
				if (item.GetKey().GetPropertyId() == TextPropertyId)
					return true;
			}
		}
		if (options.GetSecondaryOptions() != null)
		{
			foreach (PropertyItem item in options.GetSecondaryOptions().GetPropertyTable().GetItems())
			{
				if (item.GetKey().GetPropertyId() == TextPropertyId)
					return true;
			}
		}
		if (options.GetTertiaryOptions() != null)
		{
			foreach (PropertyItem item in options.GetTertiaryOptions().GetPropertyTable().GetItems())
			{
				if (item.GetKey().GetPropertyId() == TextPropertyId)
					return true;
			}
		}
		if (options.GetPrimaryExtraOptions() != null)
		{
			foreach (PropertyItem item in options.GetPrimaryExtraOptions().GetPropertyTable().GetItems())
			{
				if (item.GetKey().GetPropertyId() == TextPropertyId)
					return true;
			}
		}
		if (options.GetSecondaryExtraOptions() != null)
		{
			foreach (PropertyItem item in options.GetSecondaryExtraOptions().GetPropertyTable().GetItems())
			{
				if (item.GetKey().GetPropertyId() == TextPropertyId)
					return true;
			}
		}
		return false;
	}

	internal static void InitializeState()
	{
	}

	/// <summary>
	/// Walks top-level records, using only bodies that are Shape, and follows each shape's chain of
	/// embedded records. The counter advances only when it steps into an embedded record, so each
	/// top-level shape is compared at the current count; a targetIndex of 0 returns the first
	/// top-level Shape. Returns null when nothing matches.
	/// </summary>
	internal static Shape FindShapeByIndex(ShapeTree shapeTree, int targetIndex)
	{
		int index = 0;
		foreach (BlipRecord record in shapeTree.GetRecords())
		{
			Shape shape = record.GetBody() as Shape;
			if (shape == null)
				continue;
			if (index == targetIndex)
				return shape;
			while (shape.GetEmbeddedRecord() != null)
			{
				index++;
				shape = shape.GetEmbeddedRecord().GetBody() as Shape;
				if (index == targetIndex)
					return shape;
			}
		}
		return null;
	}

	internal static void ExportShapePicture(DocFileContext context, ShapeLayout layout, object shapeOptions, PictureList pictures, BlipFactory blipFactory)
	{
		// Any other kind of options object produces no picture.
		PieceTable options = shapeOptions as PieceTable;
		if (options == null)
			return;

		ShapeTree shapeTree = context.GetDocument().Drawings.GetMainDrawing().GetShapeTree();
		int blipIndex = -1;
		// Only the primary table is searched, and a later matching property overwrites an earlier
		// one. A stored value of 0 yields -1, the same as a missing property, so the shape is
		// skipped.
		if (options.GetPrimaryOptions() != null)
		{
			foreach (PropertyItem item in options.GetPrimaryOptions().GetPropertyTable().GetItems())
			{
				if (item.GetKey().GetPropertyId() == BlipIndexPropertyId)
					blipIndex = (int)item.GetValue() - 1;
			}
		}
		if (blipIndex == -1)
			return;

		ShapeWrapper wrapper = new ShapeWrapper();
		PictureElement picture = new PictureElement();
		wrapper.SetPicture(picture);
		Shape shape = FindShapeByIndex(shapeTree, blipIndex);
		StringBuilder style = new StringBuilder();
		// Bounds are copied unscaled; the width and height strings below divide the spans by 20,
		// so a left of 1440 and a right of 2880 give a width of "72".
		wrapper.SetBounds(RectangleF.FromLTRB((float)layout.GetBounds().GetLeft(), (float)layout.GetBounds().GetTop(), (float)layout.GetBounds().GetRight(), (float)layout.GetBounds().GetBottom()));
		string width = Convert.ToString((layout.GetBounds().GetRight() - layout.GetBounds().GetLeft()) / 20f, NumberCulture);
		string height = Convert.ToString((layout.GetBounds().GetBottom() - layout.GetBounds().GetTop()) / 20f, NumberCulture);
		picture.SetName(string.Concat(PdfNamedAction.b("", 16), blipIndex));
		ImageProperties imageProperties = new ImageProperties();
		picture.SetImageProperties(imageProperties);

		Msobliptype blipType;
		if (blipFactory != null)
		{
			// Position is written into the style only on the image-object branch; the base64
			// branch adds just z-order, width and height below.
			style.Append(PdfNamedAction.b("", 16)).Append(PdfNamedAction.b("", 16));
			style.Append(PdfNamedAction.b("", 16)).Append(Convert.ToString(layout.GetBounds().GetLeft() / 20f, NumberCulture)).Append(PdfNamedAction.b("", 16));
			style.Append(PdfNamedAction.b("", 16)).Append(Convert.ToString(layout.GetBounds().GetTop() / 20f, NumberCulture)).Append(PdfNamedAction.b("", 16));
			byte[] data = ReadBlipBytes(context, shape, out blipType);
			picture.GetImageProperties().SetImage(blipFactory.CreateImage(data, blipType));
		}
		else
		{
			string base64;
			ReadBlipBase64(context, shape, out base64, out blipType);
			// With no bytes there is nothing to embed, and the method returns before the wrapper
			// is added to the list.
			if (base64 == null || base64.Length == 0)
				return;
			AlternateText alternate = new AlternateText();
			wrapper.SetAlternateText(alternate);
			alternate.SetData(base64);
			alternate.SetContentType(PdfNamedAction.b("", 16));
			string fileName = string.Format(PdfNamedAction.b("", 16), picture.GetName(), GetImageExtension(blipType));
			imageProperties.SetFileName(fileName);
			alternate.SetFileName(fileName);
		}

		// Keeps the low 24 bits of the complemented z-order and negates the result: z-order 0
		// gives -16777215 and z-order 5 gives -16777210, so a higher z-order yields a larger
		// value.
		style.Append(PdfNamedAction.b("", 16)).Append(-(~layout.GetZOrder() & 16777215)).Append(PdfNamedAction.b("", 16));
		style.Append(PdfNamedAction.b("", 16)).Append(width).Append(PdfNamedAction.b("", 16));
		style.Append(PdfNamedAction.b("", 16)).Append(height).Append(PdfNamedAction.b("", 16));
		style.Append(PdfNamedAction.b("", 16));
		picture.SetStyle(style.ToString());
		pictures.GetItems().Add(wrapper);
	}

	internal static void ExportGroupedShapes(DocFileContext context, PictureList pictures, ShapeGroup group, BlipFactory blipFactory)
	{
		// Either modifier supplies the data stream offset; if both are present, the later one
		// wins. If neither is present, the method returns without adding anything.
		int dataOffset = -1;
		foreach (SinglePropertyModifier modifier in group.GetModifiers())
		{
			SprmEnum kind = (SprmEnum)modifier.GetOperation().GetCode();
			if (kind == SprmEnum.sprmCPicLocation)
				dataOffset = BitConverter.ToInt32(modifier.GetOperand(), 0);
			else if (kind == SprmEnum.sprmCHsp)
				dataOffset = BitConverter.ToInt32(modifier.GetOperand(), 0);
		}
		if (dataOffset == -1)
			return;

		DataStream dataStream = new DataStream();
		// Seeks the shared data stream reader before parsing, so the DataStream reads the shape
		// container stored at that offset.
		context.GetStreams().GetDataStreamReader().BaseStream.Position = (long)dataOffset;
		dataStream.Read(context.GetStreams().GetDataStreamReader());
		if (dataStream.GetShapeContainer().GetOptions() == null)
			return;
		// Only the first record of the container is used, and it must be a BlipRecord.
		BlipRecord record = dataStream.GetShapeContainer().GetRecords()[0] as BlipRecord;
		if (record == null)
			return;
		Shape shape = record.GetBody() as Shape;
		if (HasTextEffect(dataStream.GetShapeContainer().GetOptions()))
			return;

		ShapeWrapper wrapper = new ShapeWrapper();
		PictureElement picture = new PictureElement();
		wrapper.SetPicture(picture);
		StringBuilder style = new StringBuilder();
		// Scale values are in thousandths, so 1000 means unchanged size. A width of 2880 at scale
		// 500 gives 2880 * 0.5 / 20 = "72".
		double scaleX = dataStream.GetPictureHeader().GetMetrics().GetScaleX() / 1000f;
		double scaleY = dataStream.GetPictureHeader().GetMetrics().GetScaleY() / 1000f;
		string width = Convert.ToString(dataStream.GetPictureHeader().GetMetrics().GetWidth() * scaleX / 20d, NumberCulture);
		string height = Convert.ToString(dataStream.GetPictureHeader().GetMetrics().GetHeight() * scaleY / 20d, NumberCulture);
		ImageProperties imageProperties = new ImageProperties();
		picture.SetImageProperties(imageProperties);

		Msobliptype blipType;
		if (blipFactory != null)
		{
			style.Append(PdfNamedAction.b("", 11)).Append(PdfNamedAction.b("", 11));
			byte[] data = ReadBlipBytes(context, shape, out blipType);
			picture.GetImageProperties().SetImage(blipFactory.CreateImage(data, blipType));
		}
		else
		{
			string base64;
			ReadBlipBase64(context, shape, out base64, out blipType);
			// Null and empty results both end the export, so no wrapper is added.
			if (base64 == null)
				return;
			if (base64.Length == 0)
				return;
			AlternateText alternate = new AlternateText();
			wrapper.SetAlternateText(alternate);
			alternate.SetData(base64);
			alternate.SetContentType(PdfNamedAction.b("", 11));
			string fileName = string.Format(PdfNamedAction.b("", 11), picture.GetName(), GetImageExtension(blipType));
			imageProperties.SetFileName(fileName);
			alternate.SetFileName(fileName);
		}

		style.Append(PdfNamedAction.b("", 11)).Append(width).Append(PdfNamedAction.b("", 11));
		style.Append(PdfNamedAction.b("", 11)).Append(height).Append(PdfNamedAction.b("", 11));
		picture.SetStyle(style.ToString());
		pictures.GetItems().Add(wrapper);
	}

	/// <summary>
	/// Maps the picture type to the file extension used in the alternate text file name; types not
	/// listed get an empty string.
	/// </summary>
	private static string GetImageExtension(Msobliptype blipType)
	{
		switch (blipType)
		{
			case Msobliptype.MsoblipEmf:
			case Msobliptype.MsoblipWmf:
			case Msobliptype.MsoblipJpeg:
			case Msobliptype.MsoblipCmykjpeg:
				return PdfNamedAction.b("", 0);
			case Msobliptype.MsoblipPng:
				return PdfNamedAction.b("", 0);
			case Msobliptype.MsoblipTiff:
				return PdfNamedAction.b("", 0);
			default:
				return "";
		}
	}

	/// <summary>
	/// Only the four listed picture types are read; any other type returns null right after
	/// blipType is set. Bytes are taken first from a BlipData body in the shape's embedded record.
	/// If there are none, they come from a BlipRecord read at the shape's delay stream offset,
	/// where an offset of 0 means no stored picture.
	/// </summary>
	private static byte[] ReadBlipBytes(DocFileContext context, Shape shape, out Msobliptype blipType)
	{
		byte[] data = null;
		blipType = shape.GetBlipType();
		switch (blipType)
		{
			case Msobliptype.MsoblipJpeg:
			case Msobliptype.MsoblipPng:
			case Msobliptype.MsoblipTiff:
			case Msobliptype.MsoblipCmykjpeg:
				break;
			default:
				return data;
		}

		if (shape.GetEmbeddedRecord() != null)
		{
			BlipData blip = shape.GetEmbeddedRecord().GetBody() as BlipData;
			if (blip != null)
				data = blip.GetPictureBytes();
		}
		if (data != null)
			return data;
		if (shape.GetDelayOffset() == 0L)
			return data;

		// Moves the shared delay stream reader, so callers must not rely on its previous position.
		context.GetStreams().GetDelayStreamReader().BaseStream.Position = shape.GetDelayOffset();
		BlipRecord record = new BlipRecord();
		record.Read(context.GetStreams().GetDelayStreamReader());
		data = ((BlipData)record.GetBody()).GetPictureBytes();
		return data;
	}

	/// <summary>
	/// Wraps ReadBlipBytes and leaves base64 null whenever no bytes were found, which both export
	/// methods treat as a picture to skip.
	/// </summary>
	private static void ReadBlipBase64(DocFileContext context, Shape shape, out string base64, out Msobliptype blipType)
	{
		base64 = null;
		byte[] data = ReadBlipBytes(context, shape, out blipType);
		if (data != null)
			base64 = Convert.ToBase64String(data);
	}
}
