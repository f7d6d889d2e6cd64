/*
 * Decodes EMF+ object records (brushes, pens, paths, regions, images, fonts and string formats)
 * from a stream into drawing objects. ReadObject is the entry point: it picks a reader by object
 * type, and each reader consumes its fields in stream order through one shared
 * EmfPlusStreamReader. Paths and images go to separate parsers built on that same reader, so every
 * parser moves one shared stream position. Sizes are converted through the unit converter from the
 * supplied resources, and array counts are checked against the bytes left in the stream before
 * they are read.
 */
using LanvoDex.Actions;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;

internal class EmfPlusRecordReader
	{
		private readonly EmfPlusImageParser imageParser;

		private readonly PathRecordReader pathReader;

		private readonly EmfPlusStreamReader reader;

		private readonly ImageResources resources;

		/// <summary>
		/// The image parser and path reader receive this same stream reader, so whatever bytes they
		/// consume are no longer available to this class's later reads.
		/// </summary>
		public EmfPlusRecordReader(Stream stream, ImageResources imageResources)
		{
			resources = imageResources;
			reader = new EmfPlusStreamReader(stream);
			imageParser = new EmfPlusImageParser(reader, resources);
			pathReader = new PathRecordReader(reader, resources);
		}

		/// <summary>
		/// Any exception thrown while reading, such as InvalidDataException from ReadCount or an
		/// unknown brush type, is swallowed and returns null. The stream position is left wherever
		/// reading stopped.
		/// </summary>
		public object ReadObject(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusObjectType objectType, int size)
		{
			object result;
			try
			{
				// The record's end offset is passed only to the brush, pen and image readers.
				// Path, region, font and string-format reads stop wherever their own fields end.
				long endPosition = reader.BaseStream.Position + (long)size;
				object obj;
				switch (objectType)
				{
				case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusObjectType.ObjectTypeInvalid:
					obj = null;
					return obj;
				case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusObjectType.ObjectTypeBrush:
					obj = this.ReadBrush(endPosition);
					return obj;
				case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusObjectType.ObjectTypePen:
					obj = this.ReadPen(endPosition);
					return obj;
				case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusObjectType.ObjectTypePath:
					obj = this.ReadPath();
					return obj;
				case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusObjectType.ObjectTypeRegion:
					obj = this.ReadRegion();
					return obj;
				case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusObjectType.ObjectTypeImage:
					obj = this.ReadImage(endPosition);
					return obj;
				case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusObjectType.ObjectTypeFont:
					obj = this.ReadFont();
					return obj;
				case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusObjectType.ObjectTypeStringFormat:
					obj = this.ReadStringFormat();
					return obj;
				// Image attributes and custom line caps consume no bytes here and yield null, as
				// do invalid and unrecognised types.
				case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusObjectType.ObjectTypeImageAttributes:
					obj = this.ReadNullObject();
					return obj;
				case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusObjectType.ObjectTypeCustomLineCap:
					obj = this.ReadUnusedObject();
					return obj;
				}
				obj = null;
				result = obj;
			}
			catch (Exception)
			{
				result = null;
			}
			return result;
		}

		public object ReadUnusedObject()
		{
			return null;
		}

		public object ReadNullObject()
		{
			return null;
		}

		public StringFormat2 ReadStringFormat()
		{
			return StringFormat2.Read(reader);
		}

		public FontMetrics ReadFont()
		{
			// The first int and the int after the style are read only to advance past them. The
			// name length read next is passed straight to ReadString.
			reader.ReadInt32();
			float size = reader.ReadSingle();
			LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusUnitType unitType = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusUnitType)reader.ReadInt32();
			FontStyle fontStyle = (FontStyle)reader.ReadInt32();
			reader.ReadInt32();
			int count = reader.ReadInt32();
			string name = reader.ReadString(count);
			name = FontNameResolver.Resolve(name);
			// The stored size is converted to an em size in the converter's target units using the
			// unit read from the record.
			float emSize = (float)this.resources.GetUnitConverter().Convert((double)size, unitType);
			// A font factory from the settings takes precedence when one is configured. Otherwise
			// the shared FontFactory2 instance creates the font.
			if (this.resources.GetSettings().FontFactory() != null)
			{
				return this.resources.GetSettings().FontFactory().CreateFont(name, emSize, fontStyle, PdfNamedAction.b("", 11));
			}
			return FontFactory2.Instance().CreateFont(name, emSize, fontStyle, PdfNamedAction.b("", 11));
		}

		public ImageObject2 ReadImage(long endPosition)
		{
			return this.imageParser.ReadImage(endPosition);
		}

		public Region ReadRegion()
		{
			// Two leading ints are skipped. The rest of the record is a tree of nodes read
			// recursively from the root.
			reader.ReadInt32();
			reader.ReadInt32();
			return this.ReadRegionNode();
		}

		private Region ReadRegionNode()
		{
			LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusRegionNodeDataType emfPlusRegionNodeDataType = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusRegionNodeDataType)reader.ReadInt32();
			switch (emfPlusRegionNodeDataType)
			{
			case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusRegionNodeDataType.And:
			case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusRegionNodeDataType.Or:
			case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusRegionNodeDataType.Xor:
			case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusRegionNodeDataType.Exclude:
			case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusRegionNodeDataType.Complement:
				return this.ReadCombinedRegion(emfPlusRegionNodeDataType);
			case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusRegionNodeDataType.Rect:
			{
				RectangleF rect = reader.ReadRectangle();
				return new Region(rect);
			}
			case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusRegionNodeDataType.Path:
			{
				// The int before the path data is read and ignored. The path is then converted to
				// a GraphicsPath by visiting it with a GraphicsPathBuilder.
				reader.ReadInt32();
				PdfPath2 path = this.ReadPath();
				GraphicsPathBuilder builder = new GraphicsPathBuilder();
				path.Accept(builder);
				return new Region(builder.Path());
			}
			case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusRegionNodeDataType.Empty:
				return new Region(new RectangleF(0f, 0f, 0f, 0f));
			case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusRegionNodeDataType.Infinite:
				// A parameterless System.Drawing Region is infinite. Unknown node types also fall
				// back to an infinite region and consume no further bytes.
				return new Region();
			default:
				return new Region();
			}
		}

		private Region ReadCombinedRegion(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusRegionNodeDataType nodeType)
		{
			// Both child nodes are read before combining, left first, because they appear in that
			// order in the stream. Nested combine nodes recurse depth-first.
			Region left = this.ReadRegionNode();
			Region region = this.ReadRegionNode();
			// The result is built on the right child. For Exclude, right.Complement(left) keeps
			// the part of left not covered by right, which is left minus right. For Complement,
			// right.Exclude(left) gives right minus left.
			switch (nodeType)
			{
			case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusRegionNodeDataType.And:
				region.Intersect(left);
				break;
			case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusRegionNodeDataType.Or:
				region.Union(left);
				break;
			case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusRegionNodeDataType.Xor:
				region.Xor(left);
				break;
			case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusRegionNodeDataType.Exclude:
				region.Complement(left);
				break;
			case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusRegionNodeDataType.Complement:
				region.Exclude(left);
				break;
			}
			return region;
		}

		public PdfPath2 ReadPath()
		{
			return this.pathReader.ReadPath();
		}

		public PenDefinition ReadPen(long endPosition)
		{
			// Two ints are skipped before the pen data. The pen's brush follows the pen data in
			// the same record and is attached last.
			reader.ReadInt32();
			reader.ReadInt32();
			PenDefinition pen = this.ReadPenData();
			pen.SetBrush(this.ReadBrush(endPosition));
			return pen;
		}

		public BrushBase ReadBrush(long endPosition)
		{
			// The first int is skipped and the second selects the brush type. An unlisted type
			// throws, which ReadObject turns into null.
			reader.ReadInt32();
			LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusBrushType emfPlusBrushType = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusBrushType)reader.ReadInt32();
			switch (emfPlusBrushType)
			{
			case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusBrushType.BrushTypeSolidColor:
				return this.ReadSolidBrush();
			case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusBrushType.BrushTypeHatchFill:
				return this.ReadHatchBrush();
			case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusBrushType.BrushTypeTextureFill:
				return this.ReadTextureBrush(endPosition);
			case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusBrushType.BrushTypePathGradient:
				return this.ReadPathGradientBrush();
			case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusBrushType.BrushTypeLinearGradient:
				return this.ReadLinearGradientBrush();
			}
			throw new ArgumentOutOfRangeException();
		}

		private PenDefinition ReadPenData()
		{
			// Each set flag bit adds one optional field, and the fields appear in ascending bit
			// order. The checks must therefore stay in this order, or every later read would be
			// misaligned.
			int flags = reader.ReadInt32();
			LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusUnitType unitType = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusUnitType)reader.ReadInt32();
			float width = reader.ReadSingle();
			PenDefinition pen = new PenDefinition();
			pen.SetWidth((float)this.resources.GetUnitConverter().Convert((double)width, unitType));
			if ((flags & 1) != 0)
			{
				// The transform is read only to move past it and is not applied to the pen.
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
			if ((flags & 16) != 0)
			{
				pen.SetMiterLimit(reader.ReadSingle());
			}
			if ((flags & 32) != 0)
			{
				pen.SetDashStyle((DashStyle)reader.ReadInt32());
			}
			if ((flags & 64) != 0)
			{
				pen.SetDashCap((DashCap)reader.ReadInt32());
			}
			if ((flags & 128) != 0)
			{
				pen.SetDashOffset(reader.ReadSingle());
			}
			if ((flags & 256) != 0)
			{
				pen.SetDashPattern(this.ReadDashPattern());
			}
			if ((flags & 512) != 0)
			{
				pen.SetAlignment((PenAlignment)reader.ReadInt32());
			}
			if ((flags & 1024) != 0)
			{
				pen.SetCompoundArray(this.ReadCompoundArray());
			}
			if ((flags & 2048) != 0)
			{
				// Custom caps are not decoded. Each one is skipped using its int byte-size prefix.
				this.SkipCustomStartCap();
			}
			if ((flags & 4096) != 0)
			{
				this.SkipCustomEndCap();
			}
			return pen;
		}

		private void SkipCustomEndCap()
		{
			int count = reader.ReadInt32();
			reader.BaseStream.Position += (long)count;
		}

		private void SkipCustomStartCap()
		{
			int count = reader.ReadInt32();
			reader.BaseStream.Position += (long)count;
		}

		private float[] ReadCompoundArray()
		{
			int count = this.ReadCount(4);
			return reader.ReadFloats(count);
		}

		private float[] ReadDashPattern()
		{
			int count = this.ReadCount(4);
			return reader.ReadFloats(count);
		}

		/// <summary>
		/// This rejects a negative count or one whose byte total exceeds what remains in the
		/// stream. For example, with count 5 and itemSize 4, at least 20 bytes must remain. The
		/// long multiplication keeps a large count from overflowing int.
		/// </summary>
		private int ReadCount(int itemSize)
		{
			int count = reader.ReadInt32();
			long remaining = reader.BaseStream.Length - reader.BaseStream.Position;
			if (count < 0 || (long)count * itemSize > remaining)
			{
				throw new InvalidDataException();
			}
			return count;
		}

		private BrushBase ReadLinearGradientBrush()
		{
			int flags = reader.ReadInt32();
			WrapMode wrapMode = (WrapMode)reader.ReadInt32();
			RectangleF rectangleF = reader.ReadRectangle();
			ColorValue2 startColor = reader.ReadColor();
			ColorValue2 endColor = reader.ReadColor();
			// The two ints after the end colour are read and discarded before the brush is built.
			reader.ReadInt32();
			reader.ReadInt32();
			ActionBase2 brush = new ActionBase2(rectangleF, startColor, endColor);
			this.ReadGradientOptionalData(flags, brush);
			// The wrap mode is applied only after the optional data has been read into the brush.
			brush.SetWrap(wrapMode);
			return brush;
		}

		private BrushBase ReadPathGradientBrush()
		{
			int flags = reader.ReadInt32();
			WrapMode wrapMode = (WrapMode)reader.ReadInt32();
			ColorValue2 centerColor = reader.ReadColor();
			PointF localCenterPoint = reader.ReadPoint();
			// Surround colours are counted as 4 bytes each when checking against the remaining
			// stream length.
			int count = this.ReadCount(4);
			ColorValue2[] surroundColors = new ColorValue2[count];
			for (int i = 0; i < count; i++)
			{
				surroundColors[i] = reader.ReadColor();
			}
			PdfPath2 path = this.ReadBoundaryPath(flags);
			PathGradientBrushSpec brush = new PathGradientBrushSpec(path, localCenterPoint);
			brush.SetSurroundColors(surroundColors);
			brush.SetCenterColor(centerColor);
			this.ReadGradientOptionalData(flags, brush);
			// Flag 64 marks focus scales after the optional data. They are skipped: one int and
			// two floats.
			if ((flags & 64) != 0)
			{
				this.SkipFocusScales();
			}
			brush.SetWrap(wrapMode);
			return brush;
		}

		private void ReadGradientOptionalData(int flags, GradientSpec gradient)
		{
			if ((flags & 2) != 0)
			{
				// Flag 2 means a transform matrix comes first, and it is passed to the gradient
				// through SetBrush.
				gradient.SetBrush(reader.ReadMatrix());
			}
			// Flag 4 (preset colours) returns early, so blend factors are not read when both kinds
			// of flag are set.
			if ((flags & 4) != 0)
			{
				gradient.SetInterpolationColors(this.ReadBlendColors());
				return;
			}
			if ((flags & 8) != 0 || (flags & 16) != 0)
			{
				// Each blend entry is one position plus one factor of 4 bytes each, hence itemSize
				// 8. All positions are stored first and then all factors. For example, count 3
				// reads 3 position floats followed by 3 factor floats.
				int count = this.ReadCount(8);
				gradient.SetBlendPositions(new float[count]);
				gradient.SetBlendFactors(new float[count]);
				for (int i = 0; i < count; i++)
				{
					gradient.BlendPositions()[i] = reader.ReadSingle();
				}
				for (int i = 0; i < count; i++)
				{
					gradient.BlendFactors()[i] = reader.ReadSingle();
				}
			}
		}

		private void SkipFocusScales()
		{
			reader.ReadInt32();
			reader.ReadSingle();
			reader.ReadSingle();
		}

		private GradientPoint[] ReadBlendColors()
		{
			// As with blend factors, entries are split into two runs: every position comes first
			// and then every colour.
			int count = this.ReadCount(8);
			GradientPoint[] array = new GradientPoint[count];
			for (int i = 0; i < count; i++)
			{
				array[i] = new GradientPoint();
			}
			for (int i = 0; i < count; i++)
			{
				array[i].SetPosition(reader.ReadSingle());
			}
			for (int i = 0; i < count; i++)
			{
				array[i].SetColor(reader.ReadColor());
			}
			return array;
		}

		private PdfPath2 ReadBoundaryPath(int flags)
		{
			// Without flag 1 the boundary is stored as bare points. With flag 1 it is a full path
			// prefixed by its byte size.
			if ((flags & 1) == 0)
			{
				return this.pathReader.ReadBoundaryPoints();
			}
			int size = reader.ReadInt32();
			long position = reader.BaseStream.Position;
			PdfPath2 result = this.pathReader.ReadPath();
			// The position is restored to the start of the path plus its declared size, so the
			// next read begins after the path even if ReadPath consumed fewer bytes.
			reader.BaseStream.Position = position + (long)size;
			return result;
		}

		private TextureBrush2 ReadTextureBrush(long endPosition)
		{
			int flags = reader.ReadInt32();
			// Flag 2 marks a transform. Without it, the default TransformMatrix3 value is still
			// passed to SetBrush.
			bool hasTransform = (flags & 2) > 0;
			WrapMode wrapMode = (WrapMode)reader.ReadInt32();
			TransformMatrix3 transform = default(TransformMatrix3);
			if (hasTransform)
			{
				transform = reader.ReadMatrix();
			}
			// The texture's image follows the wrap mode and optional transform, and it is parsed
			// up to the record's end offset.
			ImageObject2 image = this.imageParser.ReadImage(endPosition);
			TextureBrush2 brush = new TextureBrush2(image.GetImage(), wrapMode);
			brush.SetBrush(transform);
			return brush;
		}

		private HatchBrush2 ReadHatchBrush()
		{
			// A hatch brush is its style followed by the foreground and background colours, read
			// in that order.
			HatchStyle hatchStyle = (HatchStyle)reader.ReadInt32();
			ColorValue2 foreColor = reader.ReadColor();
			ColorValue2 backColor = reader.ReadColor();
			return new HatchBrush2(hatchStyle, foreColor, backColor);
		}

		private ColorFill ReadSolidBrush()
		{
			ColorValue2 color = reader.ReadColor();
			return new ColorFill(color);
		}
	}
