internal partial class ImageHeaderReader : RecordBase {
	public short Depth {
		get { return akkn; }
		set { akkn = value; }
	}
	public int Width {
		get { return akky; }
		set { akky = value; }
	}
	public int Height {
		get { return akko; }
		set { akko = value; }
	}
	public int Planes {
		get { return akkl; }
		set { akkl = value; }
	}
	public int BitCount {
		get { return akkm; }
		set { akkm = value; }
	}
	/// <summary>
	/// Tests one bit of the word, counting from the least significant; e.g. f = 0x0006 gives true
	/// for b = 1 and b = 2, and false for b = 0.
	/// </summary>
	internal static bool IsBitSet(uint f, int b) {
		return (f & (1u << b)) != 0;
	}
	/// <summary>
	/// Shifts the field down to bit 0 and masks it to c bits; e.g. f = 0x0018, s = 3, c = 2 gives
	/// (0x18 &gt;&gt; 3) &amp; 3 = 3.
	/// </summary>
	internal static long ExtractBits(uint f, int s, int c) {
		return (f >> s) & ((1 << c) - 1);
	}
	/// <summary>
	/// Fields are read as a fixed sequence of little-endian words and integers, so every read must
	/// stay in this order; moving or dropping one shifts every field after it.
	/// </summary>
	protected override void ReadFields(System.IO.BinaryReader br) {
		uint a;
		// Each packed word is read once into a, then split into flags and small fields with the
		// two helpers above.
		a = br.ReadUInt16();
		akio = IsBitSet(a, 0);
		akip = IsBitSet(a, 1);
		akiq = IsBitSet(a, 2);
		akir = (short)ExtractBits(a, 3, 2);
		akis = (short)ExtractBits(a, 5, 2);
		a = br.ReadUInt16();
		akit = (short)ExtractBits(a, 0, 2);
		// The upper 14 bits become a value from 0 to 16383.
		akiu = (int)ExtractBits(a, 2, 14);
		a = br.ReadUInt16();
		akiv = IsBitSet(a, 0);
		akiw = IsBitSet(a, 8);
		akix = IsBitSet(a, 9);
		akiy = IsBitSet(a, 10);
		akiz = IsBitSet(a, 11);
		akja = IsBitSet(a, 12);
		akjb = IsBitSet(a, 13);
		akjc = IsBitSet(a, 14);
		akjd = IsBitSet(a, 15);
		a = br.ReadUInt16();
		akje = IsBitSet(a, 0);
		akjf = IsBitSet(a, 1);
		akjg = IsBitSet(a, 2);
		akjh = IsBitSet(a, 3);
		akji = IsBitSet(a, 4);
		akjj = IsBitSet(a, 5);
		akjk = IsBitSet(a, 7);
		akjl = IsBitSet(a, 8);
		akjm = IsBitSet(a, 9);
		akjn = IsBitSet(a, 10);
		akjo = IsBitSet(a, 11);
		akjp = IsBitSet(a, 14);
		akjq = IsBitSet(a, 15);
		a = br.ReadUInt16();
		akjr = IsBitSet(a, 0);
		akjs = IsBitSet(a, 1);
		akjt = IsBitSet(a, 2);
		akju = IsBitSet(a, 3);
		akjv = IsBitSet(a, 4);
		akjw = IsBitSet(a, 5);
		akjx = IsBitSet(a, 6);
		akjy = IsBitSet(a, 7);
		akjz = IsBitSet(a, 8);
		akka = IsBitSet(a, 9);
		akkb = IsBitSet(a, 10);
		akkc = IsBitSet(a, 11);
		akkd = br.ReadUInt16();
		// Read and discarded so the stream moves past these two bytes; the same holds for the
		// second discarded word below.
		br.ReadUInt16();
		akke = br.ReadUInt16();
		akkf = br.ReadUInt16();
		br.ReadUInt16();
		akkg = br.ReadBytes(4);
		akkh = br.ReadBytes(4);
		akki = br.ReadBytes(4);
		akkj = br.ReadInt16();
		akkk = br.ReadInt32();
		akkl = br.ReadInt32();
		akkm = br.ReadInt32();
		akkn = br.ReadInt16();
		akko = br.ReadInt32();
		a = br.ReadUInt16();
		akkp = (short)ExtractBits(a, 0, 2);
		akkq = (int)ExtractBits(a, 2, 14);
		a = br.ReadUInt16();
		akkr = (short)ExtractBits(a, 0, 2);
		akks = (short)ExtractBits(a, 2, 4);
		akkt = (short)ExtractBits(a, 6, 4);
		akku = IsBitSet(a, 10);
		akkv = IsBitSet(a, 11);
		akkw = IsBitSet(a, 12);
		akkx = IsBitSet(a, 15);
		// Width comes from this later integer; Height, Planes, BitCount and Depth map to fields
		// read earlier in the sequence.
		akky = br.ReadInt32();
		akkz = br.ReadInt32();
		akla = br.ReadInt32();
		aklb = br.ReadInt16();
		aklc = br.ReadInt32();
		akld = br.ReadInt32();
		akle = br.ReadInt32();
		a = br.ReadUInt16();
		aklf = (short)ExtractBits(a, 0, 3);
		aklg = (short)ExtractBits(a, 3, 9);
		aklh = (short)ExtractBits(a, 12, 2);
		akli = IsBitSet(a, 14);
		aklj = IsBitSet(a, 15);
	}
}
