/*
 * Turns the payload of an EMF+ object record into a drawing object (brush, pen, path, region,
 * image, font or string format) by reading fields in stream order through one shared binary
 * reader. ReadObject dispatches on the object type, and the sub-readers share the same stream
 * position, so each one must consume exactly the bytes it parses before the next begins. The
 * record end offset goes only to the readers that may contain an image. Sizes are converted
 * through the playback context's unit converter.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class EmfPlusObjectReader
{
	private readonly ImageReader imageReader;

	private readonly EmfPlusPathReader pathReader;

	private readonly EmfPlusBinaryReader reader;

	private readonly PlaybackContext context;

	public EmfPlusObjectReader(Stream stream, PlaybackContext playbackContext)
	{
		context = playbackContext;
		reader = new EmfPlusBinaryReader(stream);
		imageReader = new ImageReader(reader, context);
		pathReader = new EmfPlusPathReader(reader, context);
	}

	public object ReadObject(EmfPlusObjectType objectType, int size)
	{
		object result = null;
		try
		{
			// End offset of this record's payload; only the brush, pen and image branches receive
			// it, so they can read embedded image data up to it.
			long end = reader.BaseStream.Position + size;
			switch (objectType)
			{
			case EmfPlusObjectType.ObjectTypeBrush:
				result = ReadBrush(end);
				break;
			case EmfPlusObjectType.ObjectTypePen:
				result = ReadPen(end);
				break;
			case EmfPlusObjectType.ObjectTypePath:
				result = ReadPath();
				break;
			case EmfPlusObjectType.ObjectTypeRegion:
				result = ReadRegion();
				break;
			case EmfPlusObjectType.ObjectTypeImage:
				result = ReadImage(end);
				break;
			case EmfPlusObjectType.ObjectTypeFont:
				result = ReadFont();
				break;
			case EmfPlusObjectType.ObjectTypeStringFormat:
				result = ReadStringFormat();
				break;
			case EmfPlusObjectType.ObjectTypeImageAttributes:
				result = ReadImageAttributes();
				break;
			case EmfPlusObjectType.ObjectTypeCustomLineCap:
				result = ReadCustomLineCap();
				break;
			}
		}
		catch (Exception)
		{
			result = null;
		}
		return result;
	}

	public object ReadCustomLineCap()
	{
		return null;
	}

	public object ReadImageAttributes()
	{
		return null;
	}

	public PsStringFormat ReadStringFormat()
	{
		return PsStringFormat.Read(reader);
	}

	public ScaledFont ReadFont()
	{
		// Fields are consumed strictly in sequence: a skipped int, the size, unit, style, another
		// skipped int, then the character count and the family name in UTF-16.
		reader.ReadInt32();
		float fontSize = reader.ReadSingle();
		EmfPlusUnitType unit = (EmfPlusUnitType)reader.ReadInt32();
		FontStyle fontStyle = (FontStyle)reader.ReadInt32();
		reader.ReadInt32();
		int length = reader.ReadInt32();
		string text = reader.ReadUnicodeString(length);
		text = CommonUtils.EncodeCharSequence(text);
		// The size is converted from the record's unit into the unit used by the playback context
		// before the font is created.
		float emSize = (float)context.UnitConverter().Convert(fontSize, unit);
		// The document's own font provider takes precedence; the shared FontProvider instance is
		// used only when the document has none.
		if (context.Document().GetFontProvider() != null)
		{
			return context.Document().GetFontProvider().CreateFont(text, emSize, fontStyle, PdfNamedAction.DecryptString("", 16));
		}
		return FontProvider.GetInstance().CreateFont(text, emSize, fontStyle, PdfNamedAction.DecryptString("", 16));
	}

	public MetafileData ReadImage(long end)
	{
		return imageReader.ReadImage(end);
	}

	public Region ReadRegion()
	{
		// Two header ints are skipped; the rest of the record is a single node tree read from its
		// root.
		reader.ReadInt32();
		reader.ReadInt32();
		return ReadRegionNode();
	}

	private Region ReadRegionNode()
	{
		// Nodes are stored depth first, so combine nodes recurse into two child nodes, which are
		// read immediately after the type.
		EmfPlusRegionNodeDataType nodeType = (EmfPlusRegionNodeDataType)reader.ReadInt32();
		switch (nodeType)
		{
		case EmfPlusRegionNodeDataType.And:
		case EmfPlusRegionNodeDataType.Or:
		case EmfPlusRegionNodeDataType.Xor:
		case EmfPlusRegionNodeDataType.Exclude:
		case EmfPlusRegionNodeDataType.Complement:
			return CombineRegions(nodeType);
		case EmfPlusRegionNodeDataType.Rect:
		{
			RectangleF rect = reader.ReadRectangleF();
			return new Region(rect);
		}
		case EmfPlusRegionNodeDataType.Path:
		{
			// The int before the path is skipped; the parsed path is replayed through a
			// GraphicsPathBuilder to get a GDI+ path the Region constructor accepts.
			reader.ReadInt32();
			PsPath graphicsPath = ReadPath();
			GraphicsPathBuilder pathBuilder = new GraphicsPathBuilder();
			graphicsPath.Accept(pathBuilder);
			return new Region(pathBuilder.Path());
		}
		case EmfPlusRegionNodeDataType.Empty:
			// An empty node becomes a zero-size rectangle, so the region contains nothing.
			return new Region(new RectangleF(0f, 0f, 0f, 0f));
		case EmfPlusRegionNodeDataType.Infinite:
			// The parameterless Region is infinite, and unrecognised node types fall back to that
			// same infinite region.
			return new Region();
		default:
			return new Region();
		}
	}

	/// <summary>
	/// The first child is read before the second, and the operation is applied to the second child
	/// with the first as argument, so for Exclude the result is the second region minus the first.
	/// </summary>
	private Region CombineRegions(EmfPlusRegionNodeDataType nodeType)
	{
		Region region = ReadRegionNode();
		Region region2 = ReadRegionNode();
		switch (nodeType)
		{
		case EmfPlusRegionNodeDataType.And:
			region2.Intersect(region);
			break;
		case EmfPlusRegionNodeDataType.Or:
			region2.Union(region);
			break;
		case EmfPlusRegionNodeDataType.Xor:
			region2.Xor(region);
			break;
		case EmfPlusRegionNodeDataType.Exclude:
			region2.Exclude(region);
			break;
		case EmfPlusRegionNodeDataType.Complement:
			region2.Complement(region);
			break;
		}
		return region2;
	}

	public PsPath ReadPath()
	{
		return pathReader.ReadPath();
	}

	public PsPen ReadPen(long end)
	{
		// Two header ints are skipped; the pen fields follow and the pen's brush comes right after
		// them, so ReadPenData must consume every optional field its flags announce.
		reader.ReadInt32();
		reader.ReadInt32();
		PsPen pen = ReadPenData();
		pen.SetBrush(ReadBrush(end));
		return pen;
	}

	public PsBrush ReadBrush(long end)
	{
		reader.ReadInt32();
		// The int before the brush type is skipped; an unknown type throws, which ReadObject turns
		// into a null result.
		EmfPlusBrushType brushType = (EmfPlusBrushType)reader.ReadInt32();
		switch (brushType)
		{
		case EmfPlusBrushType.BrushTypeSolidColor:
			return ReadSolidBrush();
		case EmfPlusBrushType.BrushTypeHatchFill:
			return ReadHatchBrush();
		case EmfPlusBrushType.BrushTypeTextureFill:
			return ReadTextureBrush(end);
		case EmfPlusBrushType.BrushTypePathGradient:
			return ReadPathGradientBrush();
		case EmfPlusBrushType.BrushTypeLinearGradient:
			return ReadLinearGradientBrush();
		default:
			throw new ArgumentOutOfRangeException();
		}
	}

	private PsPen ReadPenData()
	{
		// Each flag bit announces one optional field, and fields appear in ascending bit order, so
		// the if-blocks must stay in this order. For example, flags 0x22 means a start cap int
		// followed by a dash style int.
		int flags = reader.ReadInt32();
		EmfPlusUnitType unit = (EmfPlusUnitType)reader.ReadInt32();
		float width = reader.ReadSingle();
		PsPen pen = new PsPen();
		pen.SetWidth((float)context.UnitConverter().Convert(width, unit));
		if ((flags & 1) != 0)
		{
			// The pen transform is read only to advance the stream; its value is discarded.
			reader.ReadMatrix();
		}
		if ((flags & 2) != 0)
		{
			pen.SetStartCap((LineCap)reader.ReadInt32());
		}
		if ((flags & 4) != 0)
		{
			pen.SetEndCap((LineCap)reader.ReadInt32());
		}
		if ((flags & 8) != 0)
		{
			pen.SetLineJoin((LineJoin)reader.ReadInt32());
		}
		if ((flags & 0x10) != 0)
		{
			pen.SetMiterLimit(reader.ReadSingle());
		}
		if ((flags & 0x20) != 0)
		{
			pen.SetDashStyle((DashStyle)reader.ReadInt32());
		}
		if ((flags & 0x40) != 0)
		{
			pen.SetDashCap((DashCap)reader.ReadInt32());
		}
		if ((flags & 0x80) != 0)
		{
			pen.SetDashOffset(reader.ReadSingle());
		}
		if ((flags & 0x100) != 0)
		{
			pen.SetDashPattern(ReadDashPattern());
		}
		if ((flags & 0x200) != 0)
		{
			pen.SetAlignment((PenAlignment)reader.ReadInt32());
		}
		if ((flags & 0x400) != 0)
		{
			pen.SetCompoundArray(ReadCompoundArray());
		}
		// Custom caps are length-prefixed blobs that are skipped without parsing.
		if ((flags & 0x800) != 0)
		{
			SkipCustomStartCap();
		}
		if ((flags & 0x1000) != 0)
		{
			SkipCustomEndCap();
		}
		return pen;
	}

	private void SkipCustomEndCap()
	{
		int length = reader.ReadInt32();
		reader.BaseStream.Position += length;
	}

	private void SkipCustomStartCap()
	{
		int length = reader.ReadInt32();
		reader.BaseStream.Position += length;
	}

	private float[] ReadCompoundArray()
	{
		int count = ReadCount(4);
		return reader.ReadSingleArray(count);
	}

	private float[] ReadDashPattern()
	{
		int count = ReadCount(4);
		return reader.ReadSingleArray(count);
	}

	/// <summary>
	/// Rejects a negative count or one whose payload would run past the stream end. For example,
	/// count 10 at 8 bytes per item needs 80 bytes, so with 50 bytes remaining it throws.
	/// </summary>
	private int ReadCount(int bytesPerItem)
	{
		int count = reader.ReadInt32();
		long remaining = reader.BaseStream.Length - reader.BaseStream.Position;
		if (count < 0 || (long)count * bytesPerItem > remaining)
		{
			throw new InvalidDataException();
		}
		return count;
	}

	private PsBrush ReadLinearGradientBrush()
	{
		int flags = reader.ReadInt32();
		WrapMode wrapMode = (WrapMode)reader.ReadInt32();
		RectangleF rectangle = reader.ReadRectangleF();
		ArgbColor startColor = reader.ReadBgrColor();
		ArgbColor endColor = reader.ReadBgrColor();
		// Two ints after the end colour are skipped before the gradient data flags are applied.
		reader.ReadInt32();
		reader.ReadInt32();
		GradientBrush gradientBrush = new GradientBrush(rectangle, startColor, endColor);
		ReadGradientData(flags, gradientBrush);
		((PsWrappedBrush)gradientBrush).SetWrapMode(wrapMode);
		return gradientBrush;
	}

	private PsBrush ReadPathGradientBrush()
	{
		PathGradientBrush2 pathGradientBrush = null;
		int flags = reader.ReadInt32();
		WrapMode wrapMode = (WrapMode)reader.ReadInt32();
		ArgbColor centerColor = reader.ReadBgrColor();
		PointF center = reader.ReadSinglePointF();
		// Surround colours are one colour per item, hence the 4-byte size passed to the check.
		int count = ReadCount(4);
		ArgbColor[] array = new ArgbColor[count];
		int index = 0;
		while (index < count)
		{
			array[index] = reader.ReadBgrColor();
			index++;
		}
		PsPath boundary = ReadBoundary(flags);
		pathGradientBrush = new PathGradientBrush2(boundary, center);
		pathGradientBrush.set_SurroundColors(array);
		pathGradientBrush.set_CenterColor(centerColor);
		// Gradient data and focus scales are read after the boundary because that is their order
		// in the stream; the focus scales are read but not applied.
		ReadGradientData(flags, pathGradientBrush);
		if ((flags & 0x40) != 0)
		{
			ReadFocusScales();
		}
		((PsWrappedBrush)pathGradientBrush).SetWrapMode(wrapMode);
		return pathGradientBrush;
	}

	private void ReadGradientData(int flags, PsBlendBrush brush)
	{
		if ((flags & 2) != 0)
		{
			((PsWrappedBrush)brush).SetTransform(reader.ReadMatrix());
		}
		if ((flags & 4) != 0)
		{
			// Preset colours take precedence: when bit 4 is set, blend factors are not read at
			// all.
			brush.Stops(ReadPresetColors());
			return;
		}
		if ((flags & 8) != 0 || (flags & 0x10) != 0)
		{
			// Eight bytes per entry, because each entry contributes one float to the offsets array
			// and one to the positions array. All offsets come first in the stream, then all
			// positions, and both loops write through the arrays returned by the getters.
			int count = ReadCount(8);
			brush.Positions(new float[count]);
			brush.Offsets(new float[count]);
			int i = 0;
			while (i < count)
			{
				brush.Offsets()[i] = reader.ReadSingle();
				i++;
			}
			int j = 0;
			while (j < count)
			{
				brush.Positions()[j] = reader.ReadSingle();
				j++;
			}
		}
	}

	private void ReadFocusScales()
	{
		reader.ReadInt32();
		reader.ReadSingle();
		reader.ReadSingle();
	}

	private MeasuredValue[] ReadPresetColors()
	{
		// Each preset entry is a float position plus a colour, counted as 8 bytes. All positions
		// precede all colours, which is why the array is filled in three passes.
		int count = ReadCount(8);
		MeasuredValue[] array = new MeasuredValue[count];
		for (int i = 0; i < count; i++)
		{
			array[i] = new MeasuredValue();
		}
		for (int j = 0; j < count; j++)
		{
			array[j].Amount(reader.ReadSingle());
		}
		for (int k = 0; k < count; k++)
		{
			array[k].Unit(reader.ReadBgrColor());
		}
		return array;
	}

	private PsPath ReadBoundary(int flags)
	{
		if ((flags & 1) != 0)
		{
			// A path boundary is size-prefixed; the stream is repositioned to the declared end
			// whatever the path reader actually consumed.
			int size = reader.ReadInt32();
			long position = reader.BaseStream.Position;
			PsPath result = pathReader.ReadPath();
			reader.BaseStream.Position = position + size;
			return result;
		}
		// Without bit 1, the boundary is a bare point list instead of a full path object.
		return pathReader.ReadPointPath();
	}

	private PsTextureBrush ReadTextureBrush(long end)
	{
		// Stays null when bit 2 is clear, and that null is passed to SetTransform unchanged.
		TransformMatrix transform = null;
		int flags = reader.ReadInt32();
		bool hasTransform = (flags & 2) != 0;
		WrapMode wrapMode = (WrapMode)reader.ReadInt32();
		if (hasTransform)
		{
			transform = reader.ReadMatrix();
		}
		// The texture's image runs to the record end, which is why this brush needs the end
		// offset.
		MetafileData image = imageReader.ReadImage(end);
		PsTextureBrush textureBrush = new PsTextureBrush(image.Bytes(), wrapMode);
		((PsWrappedBrush)textureBrush).SetTransform(transform);
		return textureBrush;
	}

	private PsHatchBrush ReadHatchBrush()
	{
		HatchStyle hatchStyle = (HatchStyle)reader.ReadInt32();
		ArgbColor foreColor = reader.ReadBgrColor();
		ArgbColor backColor = reader.ReadBgrColor();
		return new PsHatchBrush(hatchStyle, foreColor, backColor);
	}

	private SolidBrush2 ReadSolidBrush()
	{
		ArgbColor color = reader.ReadBgrColor();
		return new SolidBrush2(color);
	}
}
