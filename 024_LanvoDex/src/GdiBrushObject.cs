/*
 * Holds one brush's settings, fills them from metafile data through one of several read methods,
 * and turns them into a drawable brush in CreateBrush. Each read method replaces only some fields.
 * Those that load pattern data also switch the style to Textured with tiling. CreateBrush must
 * therefore follow the read whose data should take effect.
 */
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects;

internal class GdiBrushObject : DeclarationFormulator
{
	private ArgbColor _backColor;

	private BrushBase _brush;

	private ArgbColor _foreColor;

	private int _windowPolyFillMode;

	private GdiHatchStyle _hatchStyle;

	private byte[] _brushPattern;

	private GdiBrushStyle _brushStyle;

	private WrapMode _brushWrapMode;

	internal GdiBrushObject()
	{
		_brushStyle = GdiBrushStyle.Solid;
		_foreColor = ArgbColor.Black;
		_backColor = ArgbColor.White;
		_hatchStyle = GdiHatchStyle.Horizontal;
	}

	internal GdiBrushStyle BrushStyle
	{
		get
		{
			return _brushStyle;
		}
		set
		{
			_brushStyle = value;
		}
	}

	internal ArgbColor ForeColor
	{
		get
		{
			return _foreColor;
		}
		set
		{
			_foreColor = value;
		}
	}

	internal ArgbColor BackColor
	{
		get
		{
			return _backColor;
		}
		set
		{
			_backColor = value;
		}
	}

	internal GdiHatchStyle HatchStyle
	{
		get
		{
			return _hatchStyle;
		}
		set
		{
			_hatchStyle = value;
		}
	}

	MfGdiObjectType DeclarationFormulator.ObjectType => MfGdiObjectType.Brush;

	/// <summary>
	/// Shares its field with the first 32-bit value read by ReadBrushRecord, ReadPatternBitmap and
	/// ReadDibPatternColors.
	/// </summary>
	public int ObjectIndex
	{
		get
		{
			return _windowPolyFillMode;
		}
		set
		{
			_windowPolyFillMode = value;
		}
	}

	internal void ReadBrush(LinearBinaryReader reader)
	{
		_brushStyle = (GdiBrushStyle)reader.ReadInt16();
		_foreColor = reader.ReadRgbColor();
		_hatchStyle = (GdiHatchStyle)reader.ReadInt16();
	}

	internal void ReadPatternBytes(LinearBinaryReader reader)
	{
		_brushStyle = GdiBrushStyle.Textured;
		_brushWrapMode = WrapMode.Tile;
		// Asks for as many bytes as the whole stream holds, so the full pattern is taken only when
		// the stream sits at its start.
		_brushPattern = reader.ReadBytes((int)reader.BaseStream.Length);
	}

	internal void ObjectType(LinearBinaryReader reader)
	{
		_brushStyle = GdiBrushStyle.Textured;
		_brushWrapMode = WrapMode.Tile;
		int count = (int)(reader.BaseStream.Length - reader.BaseStream.Position);
		_brushPattern = MetafileLoader.ReadPlaceableHeaderBytes(reader, count);
	}

	internal void ReadBrushRecord(RecordReader reader)
	{
		_windowPolyFillMode = reader.ReadInt32();
		_brushStyle = (GdiBrushStyle)reader.ReadUInt32();
		_foreColor = reader.PaletteColor();
		_hatchStyle = (GdiHatchStyle)reader.ReadInt32();
	}

	internal void ReadPatternBitmap(RecordReader reader)
	{
		// Offsets in this record count from 8 bytes before the entry position, so num is that
		// base.
		long num = reader.BaseStream.Position - 8;
		_windowPolyFillMode = reader.ReadInt32();
		reader.ReadInt32();
		int offset = reader.ReadInt32();
		int length = reader.ReadInt32();
		reader.ReadInt32();
		int bitsOffset = reader.ReadInt32();
		long streamLength = reader.BaseStream.Length;
		// On a bad offset, length or bits offset the method returns early and leaves the brush as
		// it was, not textured.
		if (!IsInRange(num + offset, length, streamLength) || bitsOffset < 0 || bitsOffset > streamLength - num)
		{
			return;
		}
		_brushStyle = GdiBrushStyle.Textured;
		_brushWrapMode = WrapMode.Tile;
		reader.BaseStream.Position = num + offset;
		_brushPattern = MetafileLoader.ReadRecordBytes(reader, length, bitsOffset);
	}

	internal void ReadDibPatternColors(RecordReader reader, ArgbColor dibPaletteBackground, ArgbColor dibPaletteColor)
	{
		long num = reader.BaseStream.Position - 8;
		_windowPolyFillMode = reader.ReadInt32();
		reader.ReadInt32();
		int offset = reader.ReadInt32();
		reader.ReadInt32();
		int bitsOffset = reader.ReadInt32();
		int length = reader.ReadInt32();
		long streamLength = reader.BaseStream.Length;
		// The first check has count 0, so it only keeps the header offset inside the stream; the
		// second keeps the whole bits block inside.
		if (!IsInRange(num + offset, 0, streamLength) || !IsInRange(num + bitsOffset, length, streamLength))
		{
			return;
		}
		reader.BaseStream.Position = num + offset;
		MetafileHeader dibInfoHeader = new MetafileHeader();
		dibInfoHeader.Read(reader);
		// Only 1-bit images are taken, because the two-entry palette below maps pixel 0 to the
		// background and pixel 1 to the other color.
		if (dibInfoHeader.BitCount != 1)
		{
			return;
		}
		ArgbColor[] palette = new ArgbColor[]
		{
			dibPaletteBackground,
			dibPaletteColor
		};
		_brushStyle = GdiBrushStyle.Textured;
		_brushWrapMode = WrapMode.Tile;
		reader.BaseStream.Position = num + bitsOffset;
		_brushPattern = MetafileLoader.ComposeDibWithPalette(dibInfoHeader, palette, reader, length);
	}

	/// <summary>
	/// Compares count with limit - start instead of adding start + count, so large values cannot
	/// overflow; start 10, count 5, limit 15 passes, count 6 fails.
	/// </summary>
	private static bool IsInRange(long start, long count, long limit)
	{
		return start >= 0 && count >= 0 && start <= limit && count <= limit - start;
	}

	internal BrushBase CreateBrush(TransformMatrix transform)
	{
		switch (_brushStyle)
		{
		case GdiBrushStyle.Solid:
			_brush = new SolidBrush2(_foreColor);
			break;
		case GdiBrushStyle.Null:
			return null;
		case GdiBrushStyle.Hatched:
			// The hatch value is cast across by its number, so both enums must use the same
			// numbering.
			_brush = new HatchBrush2((System.Drawing.Drawing2D.HatchStyle)_hatchStyle, _foreColor, _backColor);
			break;
		case GdiBrushStyle.Textured:
		{
			BrushPaint brushPaint = new BrushPaint(_brushPattern, _brushWrapMode);
			brushPaint.ApplyMapping(transform);
			_brush = brushPaint;
			break;
		}
		}
		// Any other style falls through and returns the brush built last, or null if none was
		// built.
		return _brush;
	}
}
