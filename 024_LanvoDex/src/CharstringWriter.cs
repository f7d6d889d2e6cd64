/*
 * Builds a byte array of encoded glyph codes within FontBase2's write cycle. Reset discards
 * earlier output and creates a fresh Charstring-mode codec, Begin allocates the ByteBuffer, each
 * WriteGlyph appends one encoded byte, and Complete copies the buffer into Bytes. Reset leaves the
 * buffer null, so Begin must run before WriteGlyph or Complete.
 */
using System;
using System.Text;
using LanvoDex.Actions;

internal class CharstringWriter : FontBase2, IFontBuffer
{
	private byte[] bytes;

	private ByteBuffer buffer;

	private CharstringCodec codec;

	private int offset;

	private int length;

	public byte[] Bytes
	{
		get
		{
			return bytes;
		}
	}

	public int Length
	{
		get
		{
			return length;
		}
		set
		{
			length = value;
		}
	}

	int IFontBuffer.ᜁ()
	{
		return Length;
	}

	public int Offset
	{
		get
		{
			return offset;
		}
		set
		{
			offset = value;
		}
	}

	void IFontBuffer.ᜀ(int value)
	{
		Offset = value;
	}

	public override void Reset()
	{
		bytes = null;
		buffer = null;
		codec = new CharstringCodec(CharstringCodec.Mode.Charstring);
		base.Reset();
	}

	protected override void WriteGlyph(int index)
	{
		// The codec turns the gtt entry for this glyph index into exactly one byte.
		byte b = codec.ᜁ(gtt[index]);
		buffer.ᜀ(b);
		base.WriteGlyph(index);
	}

	protected override void Begin()
	{
		base.Begin();
		buffer = new ByteBuffer(((IFontBuffer)this).ᜀ());
	}

	protected override void Complete()
	{
		// Leading bytes before ᜆ().ᜂ() are dropped: with buffer.ᜁ() at 10 and ᜆ().ᜂ() at 4, Bytes
		// receives the 6 bytes at indices 4 to 9.
		bytes = new byte[buffer.ᜁ() - ᜆ().ᜂ()];
		Array.Copy(buffer.ᜀ(), ᜆ().ᜂ(), bytes, 0, buffer.ᜁ() - ᜆ().ᜂ());
		base.Complete();
	}

	public CharstringWriter(sprὅ source, FontBase2 parent)
		: base(source, parent)
	{
		int key = 2;
		base.ᜂ(true);
		// gtr holds four and gtq ten ASCII byte arrays, each built from a string produced with key
		// 2.
		gtr = new byte[4][]
		{
			Encoding.ASCII.GetBytes(PdfNamedAction.b("", key)),
			Encoding.ASCII.GetBytes(PdfNamedAction.b("", key)),
			Encoding.ASCII.GetBytes(PdfNamedAction.b("", key)),
			Encoding.ASCII.GetBytes(PdfNamedAction.b("", key))
		};
		gtq = new byte[10][]
		{
			Encoding.ASCII.GetBytes(PdfNamedAction.b("", key)),
			Encoding.ASCII.GetBytes(PdfNamedAction.b("", key)),
			Encoding.ASCII.GetBytes(PdfNamedAction.b("", key)),
			Encoding.ASCII.GetBytes(PdfNamedAction.b("", key)),
			Encoding.ASCII.GetBytes(PdfNamedAction.b("", key)),
			Encoding.ASCII.GetBytes(PdfNamedAction.b("", key)),
			Encoding.ASCII.GetBytes(PdfNamedAction.b("", key)),
			Encoding.ASCII.GetBytes(PdfNamedAction.b("", key)),
			Encoding.ASCII.GetBytes(PdfNamedAction.b("", key)),
			Encoding.ASCII.GetBytes(PdfNamedAction.b("", key))
		};
	}
}
