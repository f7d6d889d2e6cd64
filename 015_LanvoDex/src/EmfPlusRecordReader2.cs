/*
 * Decodes EMF+ object records from a stream into drawing objects: brushes, pens, paths, regions,
 * images, fonts and string formats. ReadObject takes an object type and byte size, works out where
 * the record ends, and hands off to a reader for that type; any exception becomes a null result.
 * One MetafileReader is shared with the image and path parsers, so every read moves a single
 * stream position and fields must be consumed in exactly the order they are stored. Widths and
 * font sizes are converted to pixels through the renderer's unit converter.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class EmfPlusRecordReader2
{
	private readonly EmfImageParser _imageParser;
	private readonly EmfPlusPathParser _pathParser;
	/// <summary>
	/// Shared cursor for all parsing here and in both parsers; a reader that consumes too many or
	/// too few bytes shifts every field read after it.
	/// </summary>
	private readonly MetafileReader _reader;

	/// <summary>
	/// Supplies the unit converter for pen widths and font sizes, and the document whose font
	/// provider is preferred when creating fonts.
	/// </summary>
	private readonly MetafileContext _renderer;

	public EmfPlusRecordReader2(Stream stream, MetafileContext renderer)
	{
		_renderer = renderer;
		// The reader must exist before the parsers, because both are built around this same
		// instance.
		_reader = new MetafileReader(stream);
		_imageParser = new EmfImageParser(_reader, _renderer);
		_pathParser = new EmfPlusPathParser(_reader, _renderer);
	}

	#region General
	/// <summary>
	/// داده ها را در جریان فعلی می خواند
	/// </summary>
	/// <param name="type">نوع داده که قرار است خوانده شود</param>
	/// <param name="size">تعداد کل بایت ها</param>
	public object ReadObject(EmfPlusObjectType type, int size)
	{
		try
		{
			// Absolute offset where the record's payload ends, taken before any field is read; for
			// example, position 100 with size 40 gives 140. Only the brush, pen and image readers
			// receive it; the other readers stop where their own structure ends.
			long pos = _reader.BaseStream.Position + size;

			switch (type)
			{
				// Invalid types give null, and any type not listed here falls through to the null
				// after the switch.
				case EmfPlusObjectType.ObjectTypeInvalid:
					return null;
				case EmfPlusObjectType.ObjectTypeBrush:
					return ReadBrush(pos);
				case EmfPlusObjectType.ObjectTypePen:
					return ReadPen(pos);
				case EmfPlusObjectType.ObjectTypePath:
					return ReadPath();
				case EmfPlusObjectType.ObjectTypeRegion:
					return ReadRegion();
				case EmfPlusObjectType.ObjectTypeImage:
					return ReadImage(pos);
				case EmfPlusObjectType.ObjectTypeFont:
					return ReadFont();
				case EmfPlusObjectType.ObjectTypeStringFormat:
					return ReadStringFormat();
				case EmfPlusObjectType.ObjectTypeImageAttributes:
					return ReadImageAttributes();
				case EmfPlusObjectType.ObjectTypeCustomLineCap:
					return ReadCustomLineCap();
			}
		}
		catch (Exception)
		{
			// Covers InvalidDataException from ReadCount and ArgumentOutOfRangeException from
			// ReadBrush; the stream is left wherever reading stopped.
			return null;
		}
		return null;
	}

	/// <summary>
	/// Reads an Int32 element count and rejects it if it is negative or needs more bytes than
	/// remain. The product is computed in long so it cannot overflow; for example, count 10 with
	/// 4-byte elements needs 40 bytes and throws if only 30 remain. A count of zero passes.
	/// </summary>
	private int ReadCount(int elementSize)
	{
		int count = _reader.ReadInt32();
		long remaining = _reader.BaseStream.Length - _reader.BaseStream.Position;
		if (count < 0 || (long)count * elementSize > remaining)
		{
			throw new InvalidDataException();
		}
		return count;
	}
	#endregion

	#region Unsupported records

	/// <summary>
	/// Returns null without reading, so none of this object's payload is consumed.
	/// </summary>
	public object ReadCustomLineCap()
	{
		return null;
	}

	public object ReadImageAttributes()
	{
		return null;
	}
	#endregion

	public TextFormat ReadStringFormat()
	{
		return TextFormat.Read(_reader);
	}

	/// <summary>
	/// برای خواندن داده های فونت در ای ام اف استفاده می شوند
	/// </summary>
	public ScaledFont ReadFont()
	{
		// Skips the leading version field of the EMF+ font structure.
		_reader.ReadInt32();
		float emSize = _reader.ReadSingle();
		EmfPlusUnitType unitType = (EmfPlusUnitType)_reader.ReadInt32();
		FontStyle fontStyle = (FontStyle)_reader.ReadInt32();
		// Skips the reserved field that precedes the family name length.
		_reader.ReadInt32();

		// The length counts UTF-16 characters, which is why each element is checked as two bytes.
		int length = ReadCount(2);
		string fontName = _reader.ReadUnicodeString(length);
		fontName = DataUtilities.TransformChars(fontName);
		float size = (float)_renderer.UnitConverter().ToPixels((double)emSize, unitType);
		// A font provider on the document takes priority; otherwise the shared PdfFontCache
		// instance creates the font.
		if (_renderer.Document().FontProvider() != null)
		{
			return _renderer.Document().FontProvider().CreateFont(fontName, size, fontStyle, "");
		}
		return PdfFontCache.GetInstance().CreateFont(fontName, size, fontStyle, "");
	}

	public LazyMetafileSource ReadImage(long pos)
	{
		return _imageParser.ReadImage(pos);
	}

	public Region ReadRegion()
	{
		// Skips the version; the node count is read but the tree is parsed by following its
		// tokens.
		_reader.ReadInt32();
		int countNode = _reader.ReadInt32();
		return MakeRegionNode();
	}

	/// <summary>
	/// Parses the region node tree in prefix order without recursion. Each operator pushes its
	/// token plus a null placeholder for its left operand. For example, And, Rect A, Rect B: And
	/// pushes a placeholder; A replaces it; B finds A on top, so And(A, B) is combined, both stacks
	/// empty, and the result returns.
	/// </summary>
	private Region MakeRegionNode()
	{
		Stack<EmfPlusRegionNodeDataType> pendingTokens = new Stack<EmfPlusRegionNodeDataType>();
		Stack<Region> pendingFirst = new Stack<Region>();

		while (true)
		{
			EmfPlusRegionNodeDataType token = (EmfPlusRegionNodeDataType)_reader.ReadInt32();

			switch (token)
			{
				case EmfPlusRegionNodeDataType.And:
				case EmfPlusRegionNodeDataType.Or:
				case EmfPlusRegionNodeDataType.Xor:
				case EmfPlusRegionNodeDataType.Exclude:
				case EmfPlusRegionNodeDataType.Complement:
					pendingTokens.Push(token);
					pendingFirst.Push(null);
					continue;
			}

			// Any token that is not an operator is read as a leaf, so its data must follow
			// immediately.
			Region result = MakeLeafRegion(token);
			while (true)
			{
				if (pendingTokens.Count == 0)
				{
					return result;
				}
				Region first = pendingFirst.Pop();
				// A null placeholder means this result is the left operand, so it is stored and
				// parsing continues with the right operand.
				if (first == null)
				{
					pendingFirst.Push(result);
					break;
				}
				// Both operands are known, so they are combined and unwinding continues with the
				// next enclosing operator.
				result = CombineRegion(first, result, pendingTokens.Pop());
			}
		}
	}

	/// <summary>
	/// Tokens not handled below produce an infinite region, the same as Infinite.
	/// </summary>
	private Region MakeLeafRegion(EmfPlusRegionNodeDataType token)
	{
		switch (token)
		{
			case EmfPlusRegionNodeDataType.Rect:
				RectangleF rect = _reader.ReadRectangleF();
				return new Region(rect);
			case EmfPlusRegionNodeDataType.Path:
				{
					// The path data size is skipped; the path parser works out the extent from the
					// path itself.
					_reader.ReadInt32()/* regionDataSize */;
					PathGeometry2 path = ReadPath();
					// The parsed geometry is replayed into a builder so that a region can be made
					// from the resulting path.
					PathBuilder3 cPath = new PathBuilder3();
					path.Accept(cPath);
					return new Region(cPath.Path);
				}
			case EmfPlusRegionNodeDataType.Empty:
				return new Region(new RectangleF(0, 0, 0, 0));
			case EmfPlusRegionNodeDataType.Infinite:
				return new Region();
		}
		return new Region();
	}

	/// <summary>
	/// Mutates secondRegion in place and returns it, with firstRegion as the argument; tokens not
	/// listed return secondRegion unchanged.
	/// </summary>
	private Region CombineRegion(Region firstRegion, Region secondRegion,
	                             EmfPlusRegionNodeDataType type)
	{
		switch (type)
		{
			case EmfPlusRegionNodeDataType.And:
				secondRegion.Intersect(firstRegion);
				break;
			case EmfPlusRegionNodeDataType.Or:
				secondRegion.Union(firstRegion);
				break;
			case EmfPlusRegionNodeDataType.Exclude:
				secondRegion.Complement(firstRegion);
				break;
			case EmfPlusRegionNodeDataType.Complement:
				secondRegion.Exclude(firstRegion);
				break;
			case EmfPlusRegionNodeDataType.Xor:
				secondRegion.Xor(firstRegion);
				break;
		}
		return secondRegion;
	}

	public PathGeometry2 ReadPath()
	{
		return _pathParser.ReadPath();
	}

	#region Pen
	/// <summary>
	/// Skips version and one further Int32, then reads the pen fields and the brush embedded after
	/// them; the position argument is passed on to ReadBrush.
	/// </summary>
	public PenSettings ReadPen(long size)
	{
		_reader.ReadInt32()/* version */;
		_reader.ReadInt32();
		PenSettings pen = ReadPenData();
		pen.Brush = ReadBrush(size);
		return pen;
	}

	/// <summary>
	/// Each set bit in penFilter marks an optional field that is present, and fields are read in
	/// ascending bit order, which must match the stored order.
	/// </summary>
	private PenSettings ReadPenData()
	{
		int penFilter = _reader.ReadInt32();
		EmfPlusUnitType units = (EmfPlusUnitType)_reader.ReadInt32();
		float penWidth = _reader.ReadSingle();
		PenSettings pen = new PenSettings();
		pen.Width = (float)_renderer.UnitConverter().ToPixels((double)penWidth, units);
		if ((penFilter & 0x01) != 0)//Transform
		{
			// The transform is read only to advance the stream; it is not applied to the pen.
			_reader.ReadMatrix();
		}
		if ((penFilter & 0x02) != 0)//StartCap
		{
			pen.StartCap = (LineCap)_reader.ReadInt32();
		}
		if ((penFilter & 0x04) != 0)//EndCap
		{
			pen.EndCap = (LineCap)_reader.ReadInt32();
		}
		if ((penFilter & 0x08) != 0)//Join
		{
			pen.LineJoin = (LineJoin)_reader.ReadInt32();
		}
		if ((penFilter & 0x10) != 0)//MiterLimit
		{
			pen.MiterLimit = _reader.ReadSingle();
		}
		if ((penFilter & 0x20) != 0)//DashStyle
		{
			pen.DashStyle = (DashStyle)_reader.ReadInt32();
		}
		if ((penFilter & 0x40) != 0)//DashCap
		{
			pen.DashCapStyle = (DashCap)_reader.ReadInt32();
		}
		if ((penFilter & 0x80) != 0)//DashOffset
		{
			pen.DashOffset = _reader.ReadSingle();
		}
		if ((penFilter & 0x100) != 0)//DashPattern
		{
			pen.DashPattern = ReadDashPattern();
		}
		if ((penFilter & 0x200) != 0)//Alignment
		{
			pen.Alignment = (PenAlignment)_reader.ReadInt32();
		}
		if ((penFilter & 0x400) != 0)//CompoundArray
		{
			pen.CompoundArray = ReadCompoundArray();
		}
		if ((penFilter & 0x800) != 0)//CustomStartCap
		{
			SkipCustomStartCap();
		}
		if ((penFilter & 0x1000) != 0)//CustomEndCap
		{
			SkipCustomEndCap();
		}
		return pen;
	}

	/// <summary>
	/// Custom caps are skipped by their declared byte size rather than parsed.
	/// </summary>
	private void SkipCustomEndCap()
	{
		int customEndCapSize = _reader.ReadInt32();
		_reader.BaseStream.Position += customEndCapSize;
	}

	private void SkipCustomStartCap()
	{
		int customStartCapSize = _reader.ReadInt32();
		_reader.BaseStream.Position += customStartCapSize;
	}

	private float[] ReadCompoundArray()
	{
		int compoundArrayLen = ReadCount(4);
		return _reader.ReadSingleArray(compoundArrayLen);
	}

	private float[] ReadDashPattern()
	{
		int dashPatternLen = ReadCount(4);
		return _reader.ReadSingleArray(dashPatternLen);
	}
	#endregion

	#region Brush
	/// <summary>
	/// An unrecognised brush type throws, which ReadObject turns into null.
	/// </summary>
	public PsBrush ReadBrush(long start)
	{
		_reader.ReadInt32()/* version */;
		EmfPlusBrushType type = (EmfPlusBrushType)_reader.ReadInt32();

		switch (type)
		{
			case EmfPlusBrushType.BrushTypeSolidColor:
				return ReadSolidBrush();
			case EmfPlusBrushType.BrushTypeHatchFill:
				return ReadBrushHatched();
			case EmfPlusBrushType.BrushTypeTextureFill:
				return ReadTextureBrush(start);
			case EmfPlusBrushType.BrushTypePathGradient:
				return ReadPathGradientBrushData();
			case EmfPlusBrushType.BrushTypeLinearGradient:
				return ReadLinearGradientBrushData();
		}
		throw new ArgumentOutOfRangeException();
	}

	#region Linear Gradient Brush

	/// <summary>
	/// Reads Linear Gradient Brush
	/// </summary>
	/// <returns> Return builded brush</returns>
	private PsBrush ReadLinearGradientBrushData()
	{
		// Filter bits decide which optional blend data follows the fixed fields.
		int brushDataFilter = _reader.ReadInt32();
		WrapMode wrapMode = (WrapMode)_reader.ReadInt32();
		RectangleF rect = _reader.ReadRectangleF();
		ArgbColor startColor = _reader.ReadArgbColor();
		ArgbColor endColor = _reader.ReadArgbColor();
		// The two Int32 fields after the colours are consumed and ignored.
		_reader.ReadInt32();
		_reader.ReadInt32();
		PsLinearGradientBrush brush = new PsLinearGradientBrush(rect, startColor, endColor);
		ReadBlendData(brushDataFilter, brush);
		brush.SetWrapMode(wrapMode);
		return brush;
	}

	#endregion

	#region Path Gradient Brush

	/// <summary>
	/// Reads Path Gradient Brush
	/// </summary>
	/// <returns> Return builded brush</returns>
	private PsBrush ReadPathGradientBrushData()
	{
		int brushDataFilter = _reader.ReadInt32();
		WrapMode wrapMode = (WrapMode)_reader.ReadInt32();
		ArgbColor centerColor = _reader.ReadArgbColor();
		PointF boundryCeneterPoin = _reader.ReadPointF();

		// Each surrounding colour is a 4-byte ARGB value.
		int surroundingColorsCount = ReadCount(4);
		ArgbColor[] surroundingColors = new ArgbColor[surroundingColorsCount];
		for (int i = 0; i < surroundingColorsCount; i++)
		{
			surroundingColors[i] = _reader.ReadArgbColor();
		}

		// The boundary follows the colour list; the filter's 0x01 bit chooses its encoding.
		PathGeometry2 boundary = ReadBoundary(brushDataFilter);
		PathGradientBrush2 brush = new PathGradientBrush2(boundary, boundryCeneterPoin);
		brush.SurroundColors = surroundingColors;
		brush.CenterColor = centerColor;
		ReadBlendData(brushDataFilter, brush);

		// Focus scales come after the blend data and are consumed but not applied.
		if ((brushDataFilter & 0x40) != 0)//FocusScales
		{
			SkipFocusScales();
		}

		brush.SetWrapMode(wrapMode);
		return brush;
	}

	/// <summary>
	/// With bit 0x01, the boundary is a size-prefixed path, and the position is then set to start
	/// plus size so any padding is skipped. Otherwise it is read as a list of points.
	/// </summary>
	private PathGeometry2 ReadBoundary(int brushDataFilter)
	{
		if ((brushDataFilter & 0x01) != 0)//Path
		{
			int boundaryPathSize = _reader.ReadInt32();
			long boundaryStart = _reader.BaseStream.Position;
			PathGeometry2 path = _pathParser.ReadPath();
			_reader.BaseStream.Position = boundaryStart + boundaryPathSize;
			return path;
		}
		return _pathParser.ReadPointPath();
	}

	private void SkipFocusScales()
	{
		_reader.ReadInt32();
		_reader.ReadSingle();
		_reader.ReadSingle();
	}

	#endregion

	/// <summary>
	/// The transform is read first. Preset colours (0x04) exclude blend factors, so the method
	/// returns after them. Blend factors are read when 0x08 or 0x10 is set, as all positions
	/// followed by all factors, which is why each entry counts as 8 bytes.
	/// </summary>
	private void ReadBlendData(int brushDataFilter, BrushBase brush)
	{
		if ((brushDataFilter & 0x02) != 0)//Transform
		{
			brush.SetTransform(_reader.ReadMatrix());
		}
		if ((brushDataFilter & 0x04) != 0)//PresetColors
		{
			brush.Stops = ReadPresetColors();
			return;
		}
		if ((brushDataFilter & 0x08) == 0 && (brushDataFilter & 0x10) == 0)//BlendFactors
		{
			return;
		}

		int count = ReadCount(8);
		brush.Offsets = new float[count];
		brush.Positions = new float[count];
		for (int i = 0; i < count; i++)
		{
			brush.Positions[i] = _reader.ReadSingle();
		}
		for (int i = 0; i < count; i++)
		{
			brush.Offsets[i] = _reader.ReadSingle();
		}
	}

	/// <summary>
	/// Each stop takes 8 bytes, a float position plus an ARGB colour; all positions are stored
	/// before all colours, hence the separate loops.
	/// </summary>
	private MeasuredValue[] ReadPresetColors()
	{
		int count = ReadCount(8);
		MeasuredValue[] stops = new MeasuredValue[count];
		for (int i = 0; i < count; i++)
		{
			stops[i] = new MeasuredValue();
		}
		for (int i = 0; i < count; i++)
		{
			stops[i].Amount = _reader.ReadSingle();
		}
		for (int i = 0; i < count; i++)
		{
			stops[i].Unit = _reader.ReadArgbColor();
		}
		return stops;
	}

	#region Texture brush

	/// <summary>
	/// Reads Texture Brush
	/// </summary>
	/// <param name="start" type="long"> Brush start pos </param>
	/// <returns> Return builded brush</returns>
	private PsTextureBrush ReadTextureBrush(long start)
	{
		int brushDataFilter = _reader.ReadInt32();
		// Only the transform bit of the filter is used by this reader.
		bool hasTransform = (brushDataFilter & 0x0002) != 0;
		WrapMode wrapMode = (WrapMode)_reader.ReadInt32();
		// Stays null when no transform is stored, and null is then passed to SetTransform.
		TransformMatrix transform = null;
		if (hasTransform)
		{
			transform = _reader.ReadMatrix();
		}

		// The image data follows immediately; the start position is passed to the image parser.
		LazyMetafileSource image = _imageParser.ReadImage(start);
		PsTextureBrush brush = new PsTextureBrush(image.Data(), wrapMode);
		brush.SetTransform(transform);
		return brush;
	}

	#endregion

	/// <summary>
	/// Reads Hatch Brush
	/// </summary>
	/// <returns> Return builded brush</returns>
	private HatchBrush2 ReadBrushHatched()
	{
		// The hatch style is followed by the foreground and then the background colour.
		HatchStyle style = (HatchStyle)_reader.ReadInt32();
		ArgbColor foreColor = _reader.ReadArgbColor();
		ArgbColor backColor = _reader.ReadArgbColor();
		return new HatchBrush2(style, foreColor, backColor);
	}

	/// <summary>
	/// Read Solid brush
	/// </summary>
	/// <returns>return Solid brush</returns>
	private SolidPaintBrush ReadSolidBrush()
	{
		ArgbColor color = _reader.ReadArgbColor();
		return new SolidPaintBrush(color);
	}

	#endregion
}
