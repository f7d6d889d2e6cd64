using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Text;

/// <summary>
/// A rectangle in pixels (RECT), written in twips with the smallest bit width that holds its values.
/// </summary>
public class Point
{
	public double XMin;
	public double XMax;
	public double YMin;
	public double YMax;

	internal Array Serialize()
	{
		int xMin = BitWriter.ToTwipsInt(XMin), xMax = BitWriter.ToTwipsInt(XMax);
		int yMin = BitWriter.ToTwipsInt(YMin), yMax = BitWriter.ToTwipsInt(YMax);
		uint bits = BitWriter.GetBitWidth(BitWriter.GetMaxAbsValue(xMin, xMax, yMin, yMax), 1);
		BitWriter writer = new BitWriter();
		writer.WriteBits(bits, 5);
		writer.WriteBits((uint)xMin, (byte)bits);
		writer.WriteBits((uint)xMax, (byte)bits);
		writer.WriteBits((uint)yMin, (byte)bits);
		writer.WriteBits((uint)yMax, (byte)bits);
		writer.Flush();
		return writer.Buffer.ToArray();
	}
}

/// <summary>
/// The tag that closes a list of tags (code 0), at the end of a sprite.
/// </summary>
internal class Rect
{
	public Array Serialize()
	{
		return BitWriter.EncodeVariableLength(0u, null);
	}
}

/// <summary>
/// The tag that closes the movie's tags (code 0), written after the last frame.
/// </summary>
internal class FileAttributesTag : Rect
{
}

/// <summary>
/// Shows the frame built so far (code 1); it closes every frame.
/// </summary>
internal class EndTag
{
	public Array Serialize()
	{
		return BitWriter.EncodeVariableLength(1u, null);
	}
}

/// <summary>
/// A tag given by its code and body bytes.
/// </summary>
internal class RectangleTag
{
	internal uint Code;
	internal byte[] Body;

	internal RectangleTag(uint code, byte[] body)
	{
		Code = code;
		Body = body;
	}

	internal Array Serialize()
	{
		return BitWriter.EncodeVariableLength(Code, Body == null ? null : new Queue(Body));
	}
}

/// <summary>
/// A block of streamed sound data (code 19).
/// </summary>
internal class SoundStreamTag
{
	internal byte[] Data;

	internal SoundStreamTag(byte[] data)
	{
		Data = data;
	}

	internal Array Serialize()
	{
		return BitWriter.EncodeVariableLength(19u, new Queue(Data));
	}
}

/// <summary>
/// A null-terminated UTF-8 string.
/// </summary>
internal class PrefixedStringEncoder
{
	private byte[] bytes;

	internal PrefixedStringEncoder(string text)
	{
		bytes = Encoding.UTF8.GetBytes(text ?? "");
	}

	/// <summary>The bytes of the text and its terminator.</summary>
	internal byte[] Encode()
	{
		byte[] result = new byte[bytes.Length + 1];
		Array.Copy(bytes, result, bytes.Length);
		return result;
	}

	internal Array Serialize()
	{
		return Encode();
	}

	/// <summary>The byte count of the text without its terminator.</summary>
	internal int GetByteCount()
	{
		return bytes.Length;
	}
}

/// <summary>
/// zlib data (header, deflate body, Adler-32) as the bitmap tags need it.
/// </summary>
internal class Compressor
{
	private byte[] data;
	private int level;

	internal Compressor(byte[] data, int level)
	{
		this.data = data;
		this.level = level;
	}

	internal byte[] Compress()
	{
		MemoryStream output = new MemoryStream();
		output.WriteByte(0x78);
		output.WriteByte(level >= 7 ? (byte)0xDA : (byte)0x9C);
		using (DeflateStream deflate = new DeflateStream(output, level >= 7 ? CompressionLevel.Optimal : CompressionLevel.Fastest, true))
		{
			deflate.Write(data, 0, data.Length);
		}
		uint a = 1, b = 0;
		foreach (byte value in data)
		{
			a = (a + value) % 65521;
			b = (b + a) % 65521;
		}
		uint adler = (b << 16) | a;
		output.WriteByte((byte)(adler >> 24));
		output.WriteByte((byte)(adler >> 16));
		output.WriteByte((byte)(adler >> 8));
		output.WriteByte((byte)adler);
		return output.ToArray();
	}
}

/// <summary>
/// How a bitmap fills a shape: Solid clips it to the shape, Repeat tiles it.
/// </summary>
internal enum FillMode
{
	Solid = 0x41,
	Repeat = 0x40
}

/// <summary>
/// The fill styles of a shape (FILLSTYLEARRAY with RGBA colours).
/// </summary>
internal class Border
{
	private ArrayList styles = new ArrayList();

	internal uint Count()
	{
		return (uint)styles.Count;
	}

	/// <summary>Adds a bitmap fill placed by the matrix.</summary>
	internal void AddBitmapFill(ushort bitmapId, ChannelState matrix, FillMode mode)
	{
		BitWriter writer = new BitWriter();
		writer.WriteByte((uint)mode);
		writer.WriteUInt16(bitmapId);
		writer.WriteBytes(matrix.Serialize());
		styles.Add(writer.Buffer.ToArray());
	}

	/// <summary>Adds a solid colour fill.</summary>
	internal void AddColor(Color color)
	{
		styles.Add(new byte[] { 0, color.R, color.G, color.B, color.A });
	}

	internal Array Serialize()
	{
		return StyleArray(styles);
	}

	internal static Array StyleArray(ArrayList items)
	{
		BitWriter writer = new BitWriter();
		if (items.Count < 0xff)
		{
			writer.WriteByte((uint)items.Count);
		}
		else
		{
			writer.WriteByte(0xff);
			writer.WriteUInt16((uint)items.Count);
		}
		foreach (Array item in items)
		{
			writer.WriteBytes(item);
		}
		return writer.Buffer.ToArray();
	}
}

/// <summary>
/// The line styles of a shape (LINESTYLEARRAY with RGBA colours).
/// </summary>
internal class Padding
{
	private ArrayList styles = new ArrayList();

	internal uint Count()
	{
		return (uint)styles.Count;
	}

	internal void AddLine(double width, Color color)
	{
		BitWriter writer = new BitWriter();
		writer.WriteUInt16((uint)BitWriter.ToTwipsInt(width));
		writer.WriteByte(color.R);
		writer.WriteByte(color.G);
		writer.WriteByte(color.B);
		writer.WriteByte(color.A);
		styles.Add(writer.Buffer.ToArray());
	}

	internal Array Serialize()
	{
		return Border.StyleArray(styles);
	}
}

/// <summary>
/// The outline of a shape (SHAPERECORDS): style changes and moves, straight and curved edges, in
/// pixels; positions are kept in twips so the edges add up exactly.
/// </summary>
internal class Endpoints
{
	internal uint FillBits;
	internal uint LineBits;

	private ArrayList records = new ArrayList();
	private int x, y;
	private uint fillStyle, lineStyle;

	/// <summary>Uses this fill style (1-based, 0 for none) from the next move on.</summary>
	internal void SetFill(uint style)
	{
		fillStyle = style;
	}

	/// <summary>Uses this line style (1-based, 0 for none) from the next move on.</summary>
	internal void SetLine(uint style)
	{
		lineStyle = style;
	}

	/// <summary>Moves the pen to a point without drawing.</summary>
	internal void MoveTo(double px, double py)
	{
		x = BitWriter.ToTwipsInt(px);
		y = BitWriter.ToTwipsInt(py);
		records.Add(new int[] { 0, x, y, (int)fillStyle, (int)lineStyle });
	}

	/// <summary>Draws a straight edge by the given offset.</summary>
	internal void LineBy(double dx, double dy)
	{
		int nx = x + BitWriter.ToTwipsInt(dx), ny = y + BitWriter.ToTwipsInt(dy);
		records.Add(new int[] { 1, nx - x, ny - y });
		x = nx;
		y = ny;
	}

	/// <summary>Draws a quadratic curve through the control point to the anchor point (absolute).</summary>
	internal void Curve(double cx, double cy, double ax, double ay)
	{
		int tcx = BitWriter.ToTwipsInt(cx), tcy = BitWriter.ToTwipsInt(cy);
		int tax = BitWriter.ToTwipsInt(ax), tay = BitWriter.ToTwipsInt(ay);
		records.Add(new int[] { 2, tcx - x, tcy - y, tax - tcx, tay - tcy });
		x = tax;
		y = tay;
	}

	internal Array Serialize()
	{
		BitWriter writer = new BitWriter();
		writer.WriteBits(FillBits, 4);
		writer.WriteBits(LineBits, 4);
		foreach (int[] record in records)
		{
			if (record[0] == 0)
			{
				writer.WriteBit(false);
				writer.WriteBit(false);
				writer.WriteBit(LineBits > 0);
				writer.WriteBit(FillBits > 0);
				writer.WriteBit(false);
				writer.WriteBit(true);
				uint bits = Math.Max(1u, BitWriter.GetBitWidth(BitWriter.GetMaxAbsValue(record[1], record[2], 0, 0), 1));
				writer.WriteBits(bits, 5);
				writer.WriteBits((uint)record[1], (byte)bits);
				writer.WriteBits((uint)record[2], (byte)bits);
				if (FillBits > 0)
				{
					writer.WriteBits((uint)record[3], (byte)FillBits);
				}
				if (LineBits > 0)
				{
					writer.WriteBits((uint)record[4], (byte)LineBits);
				}
			}
			else if (record[0] == 1)
			{
				uint bits = Math.Max(2u, BitWriter.GetBitWidth(BitWriter.GetMaxAbsValue(record[1], record[2], 0, 0), 1));
				writer.WriteBit(true);
				writer.WriteBit(true);
				writer.WriteBits(bits - 2, 4);
				writer.WriteBit(true);
				writer.WriteBits((uint)record[1], (byte)bits);
				writer.WriteBits((uint)record[2], (byte)bits);
			}
			else
			{
				uint bits = Math.Max(2u, BitWriter.GetBitWidth(BitWriter.GetMaxAbsValue(record[1], record[2], record[3], record[4]), 1));
				writer.WriteBit(true);
				writer.WriteBit(false);
				writer.WriteBits(bits - 2, 4);
				for (int i = 1; i <= 4; i++)
				{
					writer.WriteBits((uint)record[i], (byte)bits);
				}
			}
		}
		writer.WriteBits(0, 6);
		writer.Flush();
		return writer.Buffer.ToArray();
	}
}

/// <summary>
/// A colour transform with alpha (CXFORMWITHALPHA); only the alpha multiplier is used.
/// </summary>
internal class ColorTransform
{
	/// <summary>Alpha multiplier, 1.0 leaves the object opaque.</summary>
	internal double Alpha = 1.0;

	internal bool IsActive()
	{
		return Alpha != 1.0;
	}

	internal Array Serialize()
	{
		BitWriter writer = new BitWriter();
		int alpha = (int)(Alpha * 256);
		uint bits = BitWriter.GetBitWidth(BitWriter.GetMaxAbsValue(256, alpha, 0, 0), 1);
		writer.WriteBit(false);
		writer.WriteBit(true);
		writer.WriteBits(bits, 4);
		writer.WriteBits(256, (byte)bits);
		writer.WriteBits(256, (byte)bits);
		writer.WriteBits(256, (byte)bits);
		writer.WriteBits((uint)alpha, (byte)bits);
		writer.Flush();
		return writer.Buffer.ToArray();
	}
}

/// <summary>
/// The event actions of a placed object (CLIPACTIONS); Items holds ClipEventFlags.
/// </summary>
internal class Children
{
	internal ArrayList Items = new ArrayList();

	internal Array Serialize()
	{
		BitWriter writer = new BitWriter();
		uint all = 0;
		foreach (ClipEventFlags flags in Items)
		{
			all |= flags.Bits();
		}
		writer.WriteUInt16(0);
		WriteFlags(writer, all);
		foreach (ClipEventFlags flags in Items)
		{
			writer.WriteBytes(flags.Serialize());
		}
		writer.WriteUInt32(0);
		return writer.Buffer.ToArray();
	}

	internal static void WriteFlags(BitWriter writer, uint bits)
	{
		writer.WriteBits(bits, 32);
	}
}

/// <summary>
/// The events that run an action list, and the list (CLIPACTIONRECORD).
/// </summary>
internal class ClipEventFlags
{
	private ActionWriter actions;

	internal bool KeyUp, KeyDown, MouseUp, MouseDown, MouseMove, ClipUnload, frameEvent, ClipLoad;
	internal bool MouseDragOver, MouseRollOut, MouseRollOver, MouseReleaseOutside, MouseReleaseInside, MousePress, Initialize, DataReceived;
	internal bool KeyPress, MouseDragOut;
	internal byte PressKey;

	internal ClipEventFlags(ActionWriter actions)
	{
		this.actions = actions;
	}

	/// <summary>The 32 event bits in file order, first flag in the top bit.</summary>
	internal uint Bits()
	{
		bool[] flags = { KeyUp, KeyDown, MouseUp, MouseDown, MouseMove, ClipUnload, frameEvent, ClipLoad,
			MouseDragOver, MouseRollOut, MouseRollOver, MouseReleaseOutside, MouseReleaseInside, MousePress, Initialize, DataReceived,
			false, false, false, false, false, false, KeyPress, MouseDragOut };
		uint bits = 0;
		for (int i = 0; i < flags.Length; i++)
		{
			if (flags[i])
			{
				bits |= 1u << (31 - i);
			}
		}
		return bits;
	}

	internal Array Serialize()
	{
		BitWriter body = new BitWriter();
		if (KeyPress)
		{
			body.WriteByte(PressKey);
		}
		body.WriteBytes(actions.Serialize());
		body.WriteByte(0);
		BitWriter writer = new BitWriter();
		Children.WriteFlags(writer, Bits());
		writer.WriteUInt32((uint)body.Buffer.Count);
		writer.WriteBytes(body.Buffer.ToArray());
		return writer.Buffer.ToArray();
	}
}

/// <summary>
/// Something that writes a list of actions.
/// </summary>
internal abstract class Reference
{
	internal abstract Array Serialize();
}

/// <summary>
/// A byte list of a button tag: its records or its actions.
/// </summary>
internal class HeaderList
{
	internal ArrayList Items = new ArrayList();

	internal uint Length()
	{
		return (uint)Items.Count;
	}

	internal Array ToArray()
	{
		return Items.ToArray(typeof(byte));
	}
}

internal class ExtraList : HeaderList
{
}

/// <summary>
/// A 32-bit bitmap with alpha (DefineBitsLossless2); Pixels holds its pixels by x and y.
/// </summary>
internal class ExportTag
{
	internal ushort Id;
	internal ushort Width;
	internal ushort Height;
	internal Color[,] Pixels;

	internal ExportTag(ushort id, ushort width, ushort height)
	{
		Id = id;
		Width = width;
		Height = height;
		Pixels = new Color[width, height];
	}

	internal Array Serialize()
	{
		byte[] data = new byte[Width * Height * 4];
		int position = 0;
		for (int y = 0; y < Height; y++)
		{
			for (int x = 0; x < Width; x++)
			{
				Color pixel = Pixels[x, y];
				data[position++] = pixel.A;
				data[position++] = (byte)(pixel.R * pixel.A / 255);
				data[position++] = (byte)(pixel.G * pixel.A / 255);
				data[position++] = (byte)(pixel.B * pixel.A / 255);
			}
		}
		BitWriter writer = new BitWriter();
		writer.WriteUInt16(Id);
		writer.WriteByte(5);
		writer.WriteUInt16(Width);
		writer.WriteUInt16(Height);
		writer.WriteBytes(new Compressor(data, 9).Compress());
		return BitWriter.EncodeVariableLength(36u, writer.Buffer);
	}
}

/// <summary>Solid morph fill: start and end colour.</summary>
internal class ColorPair
{
	private Color first, second;

	internal ColorPair(Color first, Color second)
	{
		this.first = first;
		this.second = second;
	}

	internal Array Serialize()
	{
		return new byte[] { 0, first.R, first.G, first.B, first.A, second.R, second.G, second.B, second.A };
	}
}

/// <summary>Gradient morph fill: start and end matrix, gradient entries, linear or radial.</summary>
internal class Segment
{
	private ChannelState start, end;
	private ColorEntryList entries;
	private Region region;

	internal Segment(ChannelState start, ChannelState end, ColorEntryList entries, Region region)
	{
		this.start = start;
		this.end = end;
		this.entries = entries;
		this.region = region;
	}

	internal Array Serialize()
	{
		BitWriter writer = new BitWriter();
		writer.WriteByte(region == Region.Inner ? 0x10u : 0x12u);
		writer.WriteBytes(start.Serialize());
		writer.WriteBytes(end.Serialize());
		writer.WriteBytes(entries.ToArray());
		return writer.Buffer.ToArray();
	}
}

/// <summary>Bitmap morph fill: bitmap id, start and end matrix, clipped or repeating.</summary>
internal class Block
{
	private ushort id;
	private ChannelState start, end;
	private BlockKind kind;

	internal Block(ushort id, ChannelState start, ChannelState end, BlockKind kind)
	{
		this.id = id;
		this.start = start;
		this.end = end;
		this.kind = kind;
	}

	internal Array Serialize()
	{
		BitWriter writer = new BitWriter();
		writer.WriteByte(kind == BlockKind.Start ? 0x40u : 0x41u);
		writer.WriteUInt16(id);
		writer.WriteBytes(start.Serialize());
		writer.WriteBytes(end.Serialize());
		return writer.Buffer.ToArray();
	}
}

/// <summary>Morph line style: start and end width (twips) and colour.</summary>
internal class ColorRange
{
	private uint startWidth, endWidth;
	private Color startColor, endColor;

	internal ColorRange(uint startWidth, uint endWidth, Color startColor, Color endColor)
	{
		this.startWidth = startWidth;
		this.endWidth = endWidth;
		this.startColor = startColor;
		this.endColor = endColor;
	}

	internal Array Serialize()
	{
		BitWriter writer = new BitWriter();
		writer.WriteUInt16(startWidth);
		writer.WriteUInt16(endWidth);
		foreach (Color color in new[] { startColor, endColor })
		{
			writer.WriteByte(color.R);
			writer.WriteByte(color.G);
			writer.WriteByte(color.B);
			writer.WriteByte(color.A);
		}
		return writer.Buffer.ToArray();
	}
}

/// <summary>Morph gradient entry: start ratio and colour, end ratio and colour.</summary>
internal class ColorEntry
{
	private byte firstRatio, secondRatio;
	private Color firstColor, secondColor;

	internal ColorEntry(byte firstRatio, Color firstColor, byte secondRatio, Color secondColor)
	{
		this.firstRatio = firstRatio;
		this.firstColor = firstColor;
		this.secondRatio = secondRatio;
		this.secondColor = secondColor;
	}

	internal Array Serialize()
	{
		return new byte[] { firstRatio, firstColor.R, firstColor.G, firstColor.B, firstColor.A,
			secondRatio, secondColor.R, secondColor.G, secondColor.B, secondColor.A };
	}
}

/// <summary>
/// An MPEG audio frame header: a() reads its four bytes, then answers whether it is valid and its
/// version (l), layer (e), bitrate in kbit/s (j), sample rate (p), padding bytes (f),
/// channel mode (i) and channel count (g).
/// </summary>
internal class FrameHeader
{
	private static readonly int[] Layer3Rates1 = { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320, 0 };
	private static readonly int[] Layer3Rates2 = { 0, 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160, 0 };
	private static readonly int[] SampleRates = { 44100, 48000, 32000, 0 };

	private uint header;

	internal void Load(byte b0, byte b1, byte b2, byte b3)
	{
		header = (uint)(b0 << 24 | b1 << 16 | b2 << 8 | b3);
	}

	/// <summary>Whether the bytes are a frame header: sync bits, known version, layer III, rates.</summary>
	internal bool IsValid()
	{
		return (header & 0xFFE00000) == 0xFFE00000 && GetVersion() != 1 && GetLayer() == 3 && GetBitRate() > 0 && GetSampleRate() > 0;
	}

	/// <summary>Version bits: 3 MPEG-1, 2 MPEG-2, 0 MPEG-2.5.</summary>
	internal int GetVersion()
	{
		return (int)(header >> 19) & 3;
	}

	/// <summary>Layer number (3 for layer III).</summary>
	internal int GetLayer()
	{
		int bits = (int)(header >> 17) & 3;
		return bits == 0 ? 0 : 4 - bits;
	}

	internal int GetBitRate()
	{
		int index = (int)(header >> 12) & 15;
		return GetVersion() == 3 ? Layer3Rates1[index] : Layer3Rates2[index];
	}

	internal int GetSampleRate()
	{
		int rate = SampleRates[(header >> 10) & 3];
		return GetVersion() == 3 ? rate : GetVersion() == 2 ? rate / 2 : rate / 4;
	}

	internal int GetPadding()
	{
		return (int)(header >> 9) & 1;
	}

	internal int GetChannelMode()
	{
		return (int)(header >> 6) & 3;
	}

	internal int GetChannelCount()
	{
		return GetChannelMode() == 3 ? 1 : 2;
	}
}
