// The CFF font's parts (015 SessionState: header, FDSelect, the Name/Top DICT/String/Global Subr/CharStrings/FDArray INDEXes,
// charset, encoding) under the names its callers use. The xp* getters are its ten properties in declaration order, as the CFF
// reader DocumentLoader uses them: header (xpa), Name/Top DICT/String/Global Subr INDEX (xpc..xpf), CharStrings (xpg, PdfFont2's
// FifthBuffer), charset (xpi), encoding when not CID-keyed (xpj), FDArray (xph) and FDSelect (xpb) when CID-keyed.
internal partial class SessionState
{
	public Position2 xpa() { return Context; }

	public ByteRunDecoder xpb() { return Table; }

	public SearchableTable xpc() { return FirstBuffer; }

	public SearchableTable xpd() { return SecondBuffer; }

	public SearchableTable xpe() { return ThirdBuffer; }

	public SearchableTable xpf() { return FourthBuffer; }

	public SearchableTable xpg() { return FifthBuffer; }

	public SearchableTable xph() { return SixthBuffer; }

	public WordTablePair xpi() { return Registry; }

	public LookupTables xpj() { return Manager; }

	// the header (subroutine bias) and the Global Subr INDEX as the char-string interpreter reads them
	public Position2 Header() { return Context; }

	public Position2 GetHeader() { return Context; }

	public SearchableTable GlobalSubroutines() { return FourthBuffer; }

	// the CharStrings INDEX, whose count is the glyph count 015 ContentStreamInfo.GetTableSize reports (as xpg above)
	public SearchableTable GetTable() { return FifthBuffer; }

	// the FDSelect lookup (glyph -> font DICT) of CostCalculator
	public ByteRunDecoder RunTable
	{
		get { return Table; }
	}
}

// A CFF INDEX (015 SearchableTable: count Length, offsets, data, FindRange) under its callers' names: aldz()/Count() the count,
// aldy()/GetData() the data, aldy(i, out offset, out length)/GetRange the range of object i.
internal partial class SearchableTable
{
	public int aldz() { return Length(); }

	public int Count() { return Length(); }

	public byte[] aldy() { return Data(); }

	public byte[] GetData() { return Data(); }

	public void aldy(int index, out int offset, out int length) { FindRange(index, out offset, out length); }

	public void GetRange(int index, out int offset, out int length) { FindRange(index, out offset, out length); }
}

// The CFF header record (015 Position2): DocumentLoader stores the header size (aeuo) and the global subroutine bias (aeun);
// ResourceLoader reads the header size (GetLength), the char-string interpreter the bias (GetGlobalBias).
internal partial class Position2
{
	public void aeuo(int headerSize) { PositionX = headerSize; }

	public int GetLength() { return PositionX; }

	public void aeun(int bias) { PositionY = bias; }

	public int GetGlobalBias() { return PositionY; }
}

// FDSelect (015 ByteRunDecoder): PdfFont2 tests (aeuu) and reads (aeuv) a glyph's font DICT index, CostCalculator reads it (Lookup).
internal partial class ByteRunDecoder
{
	internal bool aeuu(int index) { return HasValueAt(index); }

	public byte aeuv(int index) { return ReadByteAt(index); }

	public byte Lookup(int index) { return ReadByteAt(index); }
}
