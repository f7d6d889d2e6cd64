/*
 * Turns EMF+ object records into the renderer's brush, pen, path, region, image, font and
 * string-format objects. ReadObject picks a reader by object type and passes the record's end
 * offset (current position plus length) to the brush, pen and image readers; any exception while
 * reading makes the result null. All readers, including ObjectResolver and PointReader, consume
 * one shared EmfPlusReader, so fields must be read in exactly the order they appear in the stream.
 * Region trees are parsed with explicit stacks instead of recursion.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.IO;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class EmfPlusRecordReader
{
	private readonly ObjectResolver objectResolver;
	private readonly PointReader pointReader;
	/// <summary>
	/// The single stream cursor that every reader in this class and both helpers advance, so a
	/// misread field shifts every later read.
	/// </summary>
	private readonly EmfPlusReader _r;
	private readonly MetafileRenderer renderer;
	/// <summary>
	/// The reader must exist before the two helpers, because both are built on it.
	/// </summary>
	public EmfPlusRecordReader(Stream streampara1, MetafileRenderer renderer)
	{
		this.renderer = renderer;
		_r = new EmfPlusReader(streampara1);
		objectResolver = new ObjectResolver(_r, renderer);
		pointReader = new PointReader(_r, renderer);
	}
	public object ReadObject(EmfPlusObjectType type, int length)
	{
		object redata = null;
		try
		{
			// Computed before any field is read, so it marks the end of this object's data;
			// texture brushes and images use it as their limit.
			long position = _r.BaseStream.Position + length;
			switch (type)
			{
				case EmfPlusObjectType.ObjectTypeInvalid:
					redata = null;
					break;
				case EmfPlusObjectType.ObjectTypeBrush:
					redata = ReadBrush(position);
					break;
				case EmfPlusObjectType.ObjectTypePen:
					redata = ReadPen(position);
					break;
				case EmfPlusObjectType.ObjectTypePath:
					redata = ReadPath();
					break;
				case EmfPlusObjectType.ObjectTypeRegion:
					redata = ReadRegion();
					break;
				case EmfPlusObjectType.ObjectTypeImage:
					redata = ReadImage(position);
					break;
				case EmfPlusObjectType.ObjectTypeFont:
					redata = ReadFont();
					break;
				case EmfPlusObjectType.ObjectTypeStringFormat:
					redata = ReadStringFormat();
					break;
				case EmfPlusObjectType.ObjectTypeImageAttributes:
					redata = ReadImageAttributes();
					break;
				case EmfPlusObjectType.ObjectTypeCustomLineCap:
					redata = ReadCustomLineCap();
					break;
				default:
					redata = null;
					break;
			}
		}
		catch (Exception)
		{
			redata = null;
		}
		return redata;
	}
	public object ReadCustomLineCap()
	{
		return null;
	}

	public object ReadImageAttributes()
	{
		return null;
	}

	public StringFormat2 ReadStringFormat()
	{
		return StringFormat2.FromStream(_r);
	}

	public EmfFont ReadFont()
	{
		// Each value is read even when it is not used, because skipping a read would misalign the
		// font fields that follow.
		_r.ReadInt32(); //skip font version
		float emfsize = _r.ReadSingle();
		EmfPlusUnitType unittype = (EmfPlusUnitType)_r.ReadInt32();
		FontStyle style = (FontStyle)_r.ReadInt32();
		int reserved = _r.ReadInt32();
		// With an element size of 1, the length may be at most the number of bytes left in the
		// stream.
		int familynameLength = ReadCount(1);
		string familyname = _r.ReadString(familynameLength);
		familyname = FontNameHelper.FallbackMacroString(familyname);
		// The size is converted from the record's own unit into PDF length before the font lookup.
		float size = (float)renderer.Converter.ToPdfLength(emfsize, unittype);
		// A fallback system supplied by the renderer's source takes priority; otherwise the shared
		// FontProvider resolves the font.
		if (renderer.Source.GetFontFallbackSystem() != null)
		{
			return renderer.Source.GetFontFallbackSystem().LookupPdfFont(familyname, size, style, "");//fallback system
		}
		else
		{
			return FontProvider.GetInstance().LookupPdfFont(familyname, size, style, "");
		}
	}
	public EmfImage ReadImage(long position)
	{
		return objectResolver.ReadImage(position);
	}

	public Region ReadRegion()
	{
		// Both header values are read only to advance the stream; parsing ends when the node tree
		// is complete, not after a node count.
		int version = _r.ReadInt32();
		int regionNodeCount = _r.ReadInt32();

		return ParseRegionNode();
	}

	private Region ParseRegionNode()
	{
		EmfPlusRegionNodeDataType datatype = (EmfPlusRegionNodeDataType)_r.ReadInt32();
		// A combine node is followed by its left and right child nodes in prefix order, so it
		// needs the stack parser; any other type is a single leaf.
		if (IsCombineNode(datatype))
			return ParseCombine(datatype);
		return ParseLeafNode(datatype);
	}

	private static bool IsCombineNode(EmfPlusRegionNodeDataType datatype)
	{
		switch (datatype)
		{
			case EmfPlusRegionNodeDataType.And:
			case EmfPlusRegionNodeDataType.Or:
			case EmfPlusRegionNodeDataType.Xor:
			case EmfPlusRegionNodeDataType.Exclude:
			case EmfPlusRegionNodeDataType.Complement:
				return true;
			default:
				return false;
		}
	}

	private Region ParseLeafNode(EmfPlusRegionNodeDataType datatype)
	{
		switch (datatype)
		{
			case EmfPlusRegionNodeDataType.Path:
				{
					// A leading 32-bit value is skipped before the path data begins.
					_r.ReadInt32();
					GraphicsPath3 path = ReadPath();
					PathBuilder dgpath = new PathBuilder();
					((PdfElement2)path).DrawPath(dgpath);
					return new Region(dgpath.GetPath());
				}
			case EmfPlusRegionNodeDataType.Empty: return new Region(new RectangleF(0, 0, 0, 0));
			// The parameterless Region constructor gives an infinite region, which also serves for
			// unrecognised leaf types.
			case EmfPlusRegionNodeDataType.Infinite: return new Region();

			case EmfPlusRegionNodeDataType.Rect:
				{
					RectangleF rect = _r.ReadFloatRect();
					return new Region(rect);
				}
			default:
				return new Region();
		}
	}

	/// <summary>
	/// Each operator on the stack is paired with a left-operand slot, which is null until its left
	/// child is finished. Example for And(A, Or(B, C)), read as And, A, Or, B, C: A fills And's
	/// slot; Or pushes a new slot; B fills it; C then combines with B under Or, and that result
	/// combines with A under And. The operator stack is then empty, so the loop returns.
	/// </summary>
	private Region ParseCombine(EmfPlusRegionNodeDataType combinetype)
	{
		Stack<EmfPlusRegionNodeDataType> operators = new Stack<EmfPlusRegionNodeDataType>();
		Stack<Region> leftRegions = new Stack<Region>();
		operators.Push(combinetype);
		leftRegions.Push(null);
		while (true)
		{
			EmfPlusRegionNodeDataType datatype = (EmfPlusRegionNodeDataType)_r.ReadInt32();
			if (IsCombineNode(datatype))
			{
				operators.Push(datatype);
				leftRegions.Push(null);
				continue;
			}
			Region region = ParseLeafNode(datatype);
			// A finished subtree keeps folding upward for as long as the enclosing operators
			// already hold their left operand.
			while (leftRegions.Peek() != null)
			{
				Region leftRegion = leftRegions.Pop();
				region = CombineRegions(operators.Pop(), leftRegion, region);
				if (operators.Count == 0)
					return region;
			}
			// Swaps the null placeholder for the finished left operand, so the next subtree
			// becomes its right operand.
			leftRegions.Pop();
			leftRegions.Push(region);
		}
	}

	/// <summary>
	/// The right region is changed in place by the System.Drawing operation and returned; the left
	/// region is only read.
	/// </summary>
	private static Region CombineRegions(EmfPlusRegionNodeDataType combinetype, Region leftRegion, Region rightRegion)
	{
		switch (combinetype)
		{
			case EmfPlusRegionNodeDataType.And:
				rightRegion.Intersect(leftRegion);
				break;
			case EmfPlusRegionNodeDataType.Or:
				rightRegion.Union(leftRegion);
				break;
			case EmfPlusRegionNodeDataType.Xor:
				rightRegion.Xor(leftRegion);
				break;
			case EmfPlusRegionNodeDataType.Exclude:
				rightRegion.Complement(leftRegion);
				break;
			case EmfPlusRegionNodeDataType.Complement:
				rightRegion.Exclude(leftRegion);
				break;
			default:
				break;
		}
		return rightRegion;
	}

	public GraphicsPath3 ReadPath()
	{
		return pointReader.ReadPath();
	}

	public ColorBrush ReadPen(long streampos)
	{
		// Two leading 32-bit values are skipped before the pen data.
		_r.ReadInt32();
		_r.ReadInt32();
		ColorBrush pen = ReadPenData();
		// Within the same record, the pen's brush follows directly after its optional fields.
		pen.SetBrush(ReadBrush(streampos));
		return pen;
	}

	public BrushStyle ReadBrush(long streampos)
	{
		_r.ReadInt32();
		EmfPlusBrushType brushType = (EmfPlusBrushType)_r.ReadInt32();
		switch (brushType)
		{
			case EmfPlusBrushType.BrushTypeSolidColor:
				return ReadSolidBrush();
			case EmfPlusBrushType.BrushTypeHatchFill:
				return ReadHatchBrush();
			case EmfPlusBrushType.BrushTypeTextureFill:
				return ReadTextureBrush(streampos);
			case EmfPlusBrushType.BrushTypePathGradient:
				return ReadPathGradientBrush();
			case EmfPlusBrushType.BrushTypeLinearGradient:
				return ReadLinearGradientBrush();
			default:
				// ReadObject catches this exception, so a brush with an unknown type yields null.
				throw new ArgumentOutOfRangeException();
		}
	}

	private ColorBrush ReadPenData()
	{
		// Each flag bit gates one optional field. The tests run in the same order as the fields
		// appear in the stream, so reordering them would misread every later field.
		int flags = _r.ReadInt32();
		EmfPlusUnitType unittype = (EmfPlusUnitType)_r.ReadInt32();
		float width = _r.ReadSingle();
		ColorBrush pen = new ColorBrush();
		pen.SetWidth((float)renderer.Converter.ToPdfLength(width, unittype));
		if ((flags & 1) != 0)
			_r.ReadMatrix();
		if ((flags & 2) != 0)
			pen.SetStartCap((LineCap)_r.ReadInt32());
		if ((flags & 4) != 0)
			pen.SetEndCap((LineCap)_r.ReadInt32());
		if ((flags & 8) != 0)
			pen.SetLineJoin((LineJoin)_r.ReadInt32());
		if ((flags & 16) != 0)
			pen.SetMiterLimit(_r.ReadSingle());
		if ((flags & 32) != 0)
			pen.SetDashStyle((DashStyle)_r.ReadInt32());
		if ((flags & 64) != 0)
			pen.SetDashCap((DashCap)_r.ReadInt32());
		if ((flags & 128) != 0)
			pen.SetDashOffset(_r.ReadSingle());
		if ((flags & 256) != 0)
			pen.SetDashPattern(ReadDashPattern());
		if ((flags & 512) != 0)
			pen.SetAlignment((PenAlignment)_r.ReadInt32());
		if ((flags & 1024) != 0)
			pen.SetCompoundArray(ReadCompoundArray());
		if ((flags & 2048) != 0)
			SkipCustomStartCap();
		if ((flags & 4096) != 0)
			SkipCustomEndCap();
		return pen;
	}

	private void SkipCustomEndCap()
	{
		int size = _r.ReadInt32();
		// Custom cap data is size-prefixed, so it is skipped by advancing past that many bytes
		// without parsing it.
		_r.BaseStream.Position += size;
	}

	private void SkipCustomStartCap()
	{
		int size = _r.ReadInt32();
		_r.BaseStream.Position += size;
	}

	private int ReadCount(int elementSize)
	{
		int count = _r.ReadInt32();
		// Counts are checked against the bytes left. For example, with 100 bytes remaining and
		// 4-byte elements, at most 25 are accepted; a negative or larger count throws.
		if (count < 0 || count > (_r.BaseStream.Length - _r.BaseStream.Position) / elementSize)
			throw new InvalidDataException("Element count exceeds the remaining record data.");
		return count;
	}

	private float[] ReadCompoundArray()
	{
		int count = ReadCount(4);
		return _r.ReadSingleArray(count);
	}

	private float[] ReadDashPattern()
	{
		int count = ReadCount(4);
		return _r.ReadSingleArray(count);
	}

	private BrushStyle ReadLinearGradientBrush()
	{
		int flags = _r.ReadInt32();
		WrapMode wrapMode = (WrapMode)_r.ReadInt32();
		RectangleF rect = _r.ReadFloatRect();
		ActionValue startColor = _r.ReadColor();
		ActionValue endColor = _r.ReadColor();
		// Two 32-bit values after the colours are skipped.
		_r.ReadInt32();
		_r.ReadInt32();
		EmfLinearGradientBrush brush = new EmfLinearGradientBrush(rect, startColor, endColor);
		ReadBlendOptions(flags, brush);
		brush.SetWrapMode(wrapMode);
		return brush;
	}

	private BrushStyle ReadPathGradientBrush()
	{
		int flags = _r.ReadInt32();
		WrapMode wrapMode = (WrapMode)_r.ReadInt32();
		ActionValue centerColor = _r.ReadColor();
		PointF centerPoint = _r.ReadPoint();
		int colorCount = ReadCount(4);
		ActionValue[] surroundColors = new ActionValue[colorCount];
		for (int i = 0; i < colorCount; i++)
		{
			surroundColors[i] = _r.ReadColor();
		}
		// The boundary comes after the surround colours and before the blend options, matching the
		// stream layout.
		GraphicsPath3 boundary = ReadBoundary(flags);
		EmfPathGradientBrush brush = new EmfPathGradientBrush(boundary, centerPoint);
		brush.SetSurroundColors(surroundColors);
		brush.SetCenterColor(centerColor);
		ReadBlendOptions(flags, brush);
		// Focus scales (one integer and two floats) are skipped only after the blend data has been
		// read, as the stream order requires.
		if ((flags & 64) != 0)
			SkipFocusScales();
		brush.SetWrapMode(wrapMode);
		return brush;
	}

	private void ReadBlendOptions(int flags, EmfBrushBase brush)
	{
		if ((flags & 2) != 0)
			brush.SetTransform(_r.ReadMatrix());
		// Preset colours and blend factors are mutually exclusive here: once preset colours are
		// read, the method returns without reading blend arrays.
		if ((flags & 4) != 0)
		{
			brush.SetInterpolationColors(ReadPresetColors());
			return;
		}
		if ((flags & 8) != 0 || (flags & 16) != 0)
		{
			// The bound uses 8 bytes per entry because every entry has a float position and a
			// float factor. All positions are stored first, then all factors.
			int count = ReadCount(8);
			brush.SetBlendPositions(new float[count]);
			brush.SetBlendFactors(new float[count]);
			for (int i = 0; i < count; i++)
			{
				brush.GetBlendPositions()[i] = _r.ReadSingle();
			}
			for (int i = 0; i < count; i++)
			{
				brush.GetBlendFactors()[i] = _r.ReadSingle();
			}
		}
	}

	private void SkipFocusScales()
	{
		_r.ReadInt32();
		_r.ReadSingle();
		_r.ReadSingle();
	}

	private EmfBlendStop[] ReadPresetColors()
	{
		// The count bound assumes eight bytes per stop. Positions come first, then colours, so the
		// stops are created before either pass.
		int count = ReadCount(8);
		EmfBlendStop[] stops = new EmfBlendStop[count];
		for (int i = 0; i < count; i++)
		{
			stops[i] = new EmfBlendStop();
		}
		for (int i = 0; i < count; i++)
		{
			stops[i].SetPosition(_r.ReadSingle());
		}
		for (int i = 0; i < count; i++)
		{
			stops[i].SetColor(_r.ReadColor());
		}
		return stops;
	}

	private GraphicsPath3 ReadBoundary(int flags)
	{
		if ((flags & 1) != 0)
		{
			int size = _r.ReadInt32();
			long start = _r.BaseStream.Position;
			GraphicsPath3 path = pointReader.ReadPath();
			// Resetting to start plus size skips any bytes the path reader left unread inside the
			// size-prefixed block.
			_r.BaseStream.Position = start + size;
			return path;
		}
		// Without flag bit 1, the boundary is read as points rather than a size-prefixed path.
		return pointReader.ReadBoundaryPath();
	}

	private EmfTextureBrush ReadTextureBrush(long streampos)
	{
		int flags = _r.ReadInt32();
		bool hasTransform = (flags & 2) != 0;
		WrapMode wrapMode = (WrapMode)_r.ReadInt32();
		// This stays null when flag bit 2 is clear, and SetTransform then receives null.
		AffineMatrix3 transform = null;
		if (hasTransform)
			transform = _r.ReadMatrix();
		// The image data follows the optional transform and is read up to the record's end offset.
		EmfImage image = objectResolver.ReadImage(streampos);
		EmfTextureBrush brush = new EmfTextureBrush(image.GetImage(), wrapMode);
		brush.SetTransform(transform);
		return brush;
	}

	private EmfHatchBrush ReadHatchBrush()
	{
		HatchStyle hatchStyle = (HatchStyle)_r.ReadInt32();
		ActionValue foreColor = _r.ReadColor();
		ActionValue backColor = _r.ReadColor();
		return new EmfHatchBrush(hatchStyle, foreColor, backColor);
	}

	private EmfSolidBrush ReadSolidBrush()
	{
		ActionValue color = _r.ReadColor();
		return new EmfSolidBrush(color);
	}
}
