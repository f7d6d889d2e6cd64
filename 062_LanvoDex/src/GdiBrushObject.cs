/*
 * Holds the state of a metafile brush object and builds a drawing brush from it. The Read methods
 * fill style, color, hatch and image bytes from WMF or EMF records at the reader's position, and
 * CreateBrush maps the stored style onto a solid, hatch or texture brush. The EMF pattern readers
 * check the offsets a record gives against the stream before seeking. If a check fails, they leave
 * the object unchanged apart from the handle.
 */
using System.IO;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects;

internal partial class GdiBrushObject : IMetafileObject
	{
		private ArgbColor foregroundColor;
		private PsBrush brush;
		private ArgbColor backgroundColor;
		private int handle;
		private GdiHatchStyle hatchStyle;
		private byte[] imageData;
		private GdiBrushStyle brushStyle;
		private WrapMode wrapMode;

		internal GdiBrushObject()
			: base()
		{
			this.brushStyle = GdiBrushStyle.Solid;
			// These defaults stand until a Read method overwrites them; CreateBrush fills solid
			// brushes with backgroundColor.
			this.backgroundColor = ArgbColor.PredefinedColor137;
			this.foregroundColor = ArgbColor.PredefinedColor142;
			this.hatchStyle = GdiHatchStyle.Horizontal;
		}

		internal GdiBrushStyle GetBrushStyle()
		{
			return this.brushStyle;
		}

		internal void SetBrushStyle(GdiBrushStyle style)
		{
			this.brushStyle = style;
		}

		internal ArgbColor GetBackgroundColor()
		{
			return this.backgroundColor;
		}

		internal void SetBackgroundColor(ArgbColor color)
		{
			this.backgroundColor = color;
		}

		internal ArgbColor GetForegroundColor()
		{
			return this.foregroundColor;
		}

		internal void SetForegroundColor(ArgbColor color)
		{
			this.foregroundColor = color;
		}

		internal GdiHatchStyle GetHatchStyle()
		{
			return this.hatchStyle;
		}

		internal void SetHatchStyle(GdiHatchStyle style)
		{
			this.hatchStyle = style;
		}

		MfGdiObjectType IMetafileObject.ObjectType()
		{
			return MfGdiObjectType.Brush;
		}

		public int GetHandle()
		{
			return this.handle;
		}

		int IMetafileObject.Handle() => this.GetHandle();

		public void SetHandle(int value)
		{
			this.handle = value;
		}

		internal void ReadBrushFromRecord(WmfReader reader)
		{
			this.brushStyle = (GdiBrushStyle) reader.ReadInt16();
			// The single record color is stored as backgroundColor, which both solid fills and
			// hatch backgrounds use.
			this.backgroundColor = reader.ReadColorRef();
			this.hatchStyle = (GdiHatchStyle) reader.ReadInt16();
		}

		internal void ReadTexturedBrush(WmfReader reader)
		{
			this.brushStyle = GdiBrushStyle.Textured;
			this.wrapMode = WrapMode.Tile;
			this.imageData = reader.ReadBytes((int) reader.BaseStream.Length);
		}

		internal void ReadTexturedBrushStream(WmfReader reader)
		{
			this.brushStyle = GdiBrushStyle.Textured;
			this.wrapMode = WrapMode.Tile;
			// Everything from the current position to the end of the stream is treated as the
			// pattern image.
			int count = (int) (reader.BaseStream.Length - reader.BaseStream.Position);
			this.imageData = ImageLoader.ReadEmfRecord(reader, count);
		}

		internal void ReadBrushRecord32(EmfReader reader)
		{
			this.handle = reader.ReadInt32();
			this.brushStyle = (GdiBrushStyle) (int) reader.ReadUInt32();
			this.backgroundColor = reader.ReadRgbColor();
			this.hatchStyle = (GdiHatchStyle) reader.ReadInt32();
		}

		internal void ReadDibPatternBrush(EmfReader reader)
		{
			// The record's type and size fields, 8 bytes, have already been read, so offsets in
			// the record are relative to this start.
			int recordStart = (int) reader.BaseStream.Position - 8;
			this.handle = reader.ReadInt32();
			reader.ReadInt32();
			int headerOffset = reader.ReadInt32();
			int headerSize = reader.ReadInt32();
			reader.ReadInt32();
			int bitsSize = reader.ReadInt32();
			long headerPosition = (long) recordStart + headerOffset;
			// The bitmap bits are only checked against the stream length, because their offset is
			// not read here.
			if (!IsWithinStream(reader.BaseStream, headerPosition, headerSize)
				|| !IsWithinStream(reader.BaseStream, 0L, bitsSize))
			  return;
			this.brushStyle = GdiBrushStyle.Textured;
			this.wrapMode = WrapMode.Tile;
			reader.BaseStream.Position = headerPosition;
			this.imageData = ImageLoader.ReadEmfRecordWithPayload(reader, headerSize, bitsSize);
		}

		private static bool IsWithinStream(Stream stream, long offset, long size)
		{
			// Comparing size with the remaining length avoids overflow in offset + size; with
			// length 100, offset 90 and size 20, 20 exceeds 10 and the check fails.
			return offset >= 0L && size >= 0L && offset <= stream.Length && size <= stream.Length - offset;
		}

		internal void ReadDibPatternBrushWithColors(EmfReader reader, ArgbColor firstColor, ArgbColor secondColor)
		{
			int recordStart = (int) reader.BaseStream.Position - 8;
			this.handle = reader.ReadInt32();
			reader.ReadInt32();
			int headerOffset = reader.ReadInt32();
			reader.ReadInt32();
			int bitsOffset = reader.ReadInt32();
			int bitsSize = reader.ReadInt32();
			if (!IsWithinStream(reader.BaseStream, (long) recordStart + headerOffset, 0L)
				|| !IsWithinStream(reader.BaseStream, (long) recordStart + bitsOffset, bitsSize))
			  return;
			reader.BaseStream.Position = (long) recordStart + headerOffset;
			BitmapInfoHeader header = new BitmapInfoHeader();
			header.ReadHeader(reader);
			// Only 1-bit headers are accepted, since the two given colors serve as the whole
			// palette.
			if (header.BitCount != 1)
			  return;
			ArgbColor[] colors = new ArgbColor[2]
			{
			  firstColor,
			  secondColor
			};
			this.brushStyle = GdiBrushStyle.Textured;
			this.wrapMode = WrapMode.Tile;
			reader.BaseStream.Position = (long) recordStart + bitsOffset;
			this.imageData = ImageLoader.AssembleFile(header, colors, reader, bitsSize);
		}

		internal PsBrush CreateBrush(TransformMatrix matrix)
		{
			switch (this.brushStyle)
			{
			  case GdiBrushStyle.Solid:
				this.brush = new SolidBrush2(this.backgroundColor);
				break;
			  case GdiBrushStyle.Null:
				// Returns null without touching the stored brush.
				return null;
			  case GdiBrushStyle.Hatched:
				this.brush = new PsHatchBrush((HatchStyle) this.hatchStyle, this.backgroundColor, this.foregroundColor);
				break;
			  case GdiBrushStyle.Pattern:
			  case GdiBrushStyle.Indexed:
			  case GdiBrushStyle.DibPattern:
			  case GdiBrushStyle.DibPatternPt:
			  case GdiBrushStyle.Pattern8x8:
			  case GdiBrushStyle.DibPattern8x8:
			  case GdiBrushStyle.MonoPattern:
				// These styles leave the brush field as it was, so the result is whatever was
				// built last, or null at first.
				break;
			  default:
				if (this.brushStyle == GdiBrushStyle.Textured)
				{
				  // The texture brush takes the transform matrix, so the pattern follows the
				  // caller's coordinate transform.
				  PsTextureBrush textureBrush = new PsTextureBrush(this.imageData, this.wrapMode);
				  textureBrush.SetTransform(matrix);
				  this.brush = textureBrush;
				}
				break;
			}
			return this.brush;
		}
	}
