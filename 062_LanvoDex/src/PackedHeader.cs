/*
 * Reads an int length, a four-int bounds record, a 16-bit field split into four small numbers and
 * two flags, and four discarded bytes. Writing packs the same fields back and zero-fills the last
 * four bytes.
 */
using System.IO;

internal class PackedHeader:
	BinaryRecord
{
	private int _plot = 0;
	private PackedHeader.Bounds2 _gel = new PackedHeader.Bounds2();
	private short _surfaceHashValue;
	private short _customDataOne;
	private short _customDataTwo;
	private short _customDataThree;
	private bool _isTextured;
	private bool _is3DEffect;

	internal int Length()
	{
		return _plot;
	}

	internal void Length(int input)
	{
		_plot=input;
	}

	internal PackedHeader.Bounds2 Bounds()
	{
		return _gel;
	}

	internal void Bounds(PackedHeader.Bounds2 gel)
	{
		_gel=gel;
	}

	internal short Alignment()
	{
		return _surfaceHashValue;
	}

	internal void Alignment(short input)
	{
		_surfaceHashValue=input;
	}

	internal short Direction()
	{
	return _customDataOne;
	}

	internal void Direction(short input)
	{
		_customDataOne=input;
	}

	internal short Level()
	{
		return _customDataTwo;
	}

	internal void Level(short input)
	{
		_customDataTwo=input;
	}

	internal short Spacing()
	{
		return _customDataThree;
	}

	internal void Spacing(short input)
	{
		_customDataThree=input;
	}

	internal bool IsFlipped()
	{
		return _isTextured;
	}

	internal void IsFlipped(bool input)
	{
		_isTextured=input;
	}

	internal bool IsHidden()
	{
		return _is3DEffect;
	}

	internal void IsHidden(bool input)
	{
		_is3DEffect=input;
	}

	protected override void ReadBody(BinaryReader reader)
	{
		Length(reader.ReadInt32());
		Bounds().ReadFrom(reader);
		// Bit layout: bits 1-2 hold Alignment, bits 3-4 Direction, bits 5-8 Level, bits 9-12
		// Spacing, bit 14 IsFlipped and bit 15 IsHidden. Bits 0 and 13 are ignored.
		int b=BinaryHelper.ReadUInt16(reader);

		// For example, 0x8226 has bits 1, 2, 5, 9 and 15 set. It gives Alignment 3, Direction 0,
		// Level 1, Spacing 1, IsFlipped false and IsHidden true.
		Alignment((short)((b >> 1) & 0x0003));
		Direction((short)((b >> 3) & 0x0003));
		Level((short)((b >> 5) & 0x000F));
		Spacing((short)((b >> 9) & 0x000F));

		
		IsFlipped((((b >> 14) & 0x0001) == 1));
		IsHidden((((b >> 15) & 0x0001) == 1));

		reader.ReadInt32();
	}

	protected override void WriteBody(BinaryWriter writer)
	{
		writer.Write(Length());
		Bounds().WriteTo(writer);
		int num=0;
		// The setters don't mask values, so a value wider than its field (such as Alignment 4)
		// spills into the next field's bits.
		num= (Alignment() <<1 | Direction() << 3 |Level() << 5 | Spacing() << 9 | (IsFlipped()?0x0004000 :0) |(IsHidden()?0x0008000:0));
		BinaryHelper.WriteUInt16(writer,num);
		BinaryHelper.WriteUInt32(writer,(long)0);
	}

	/// <summary>
	/// Four ints read and written in the order Left, Top, Right, Bottom.
	/// </summary>
	internal class Bounds2 : BinaryRecord 
	{
		private int _surfaceExtensionX;
		private int _surfaceExtensionY;
		private int _plotExtensionX;
		private int _plotExtensionY;

		internal int Left()
		{
			return _surfaceExtensionX;
		}

		internal void Left(int input)
		{
			_surfaceExtensionX=input;
		}

		internal int Top()
		{
			return _surfaceExtensionY;
		}

		internal void Top(int input)
		{
			_surfaceExtensionY=input;
		}

		internal int Right()
		{
			return _plotExtensionX;
		}

		internal void Right(int input)
		{
			_plotExtensionX=input;
		}

		internal int Bottom()
		{
			return _plotExtensionY;
		}

		internal void Bottom(int input)
		{
			_plotExtensionY=input;
		}

		protected override void ReadBody(BinaryReader reader)
		{
			Left(reader.ReadInt32());
			Top(reader.ReadInt32());
			Right(reader.ReadInt32());
			Bottom(reader.ReadInt32());
		}

		protected override void WriteBody(BinaryWriter writer)
		{
			writer.Write(Left());
			writer.Write(Top());
			writer.Write(Right());
			writer.Write(Bottom());
		}
	}
}
