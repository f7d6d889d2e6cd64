internal partial class SpriteRecord : RecordBase {
	/// <summary>
	/// Exposes bit 9 of Flags (mask 512, which is 2 to the 9th) as a boolean. Reading or setting it
	/// touches nothing but Flags. The bit therefore reaches the stream through WriteHeader together
	/// with the rest of Flags, and comes back through ReadHeader.
	/// </summary>
	public bool IsBit9Set
	{
		get
		{
			// Masking with 512 keeps only bit 9, so the test is true exactly when that bit is set,
			// whatever the other bits hold. For Flags 515 (512 + 3) the mask gives 512 and the
			// getter returns true. For Flags 3 the mask gives 0 and the getter returns false.
			return ( ( Flags & 512 ) == 512 );
		}
		set
		{
			if ( value )
			{
				// OR-ing with 512 sets bit 9 and leaves every other bit unchanged. Setting it when
				// it is already set changes nothing, so assigning true twice gives the same Flags.
				// The early return keeps the clearing line below from running.
				Flags |= 512;
				return;
			}

			// 65023 has every bit from 0 to 15 set except bit 9, so AND-ing with it clears bit 9
			// and keeps bits 0 to 8 and 10 to 15. For Flags 515 the result is 3. Clearing a bit
			// that is already clear leaves Flags as it was.
			Flags &= 65023;
		}
	}
	/// <summary>
	/// Reads the fixed header, the first block of the record, in stream order. Deserialize calls it
	/// first because Version2, read here, decides which optional sections follow. Any change to the
	/// order or number of reads here has to be mirrored in WriteHeader, or records will not read
	/// back the way they were written.
	/// </summary>
	private void ReadHeader ( System.IO.BinaryReader reader )
	{
		// The seven BinaryHelper word reads come in a fixed sequence, and each one advances the
		// reader. Swapping two assignments would silently fill the fields with each other's values
		// rather than fail.
		HeaderCode = BinaryHelper . ReadWord ( reader );
		// Deserialize and Serialize compare this value against 217, 257, 268 and 274 to decide
		// which optional sections exist.
		Version2 = BinaryHelper . ReadWord ( reader );
		ItemCount = BinaryHelper . ReadWord ( reader );
		Offset = BinaryHelper . ReadWord ( reader );
		Size2 = BinaryHelper . ReadWord ( reader );
		// IsBit9Set reads and changes this field. Whatever it holds at write time goes back out at
		// this same position in WriteHeader.
		Flags = BinaryHelper . ReadWord ( reader );
		Extra = BinaryHelper . ReadWord ( reader );
		// BinaryReader.ReadInt32 reads four bytes in little-endian order, and the two ReadByte
		// calls after it take one byte each. This tail of the header is therefore 4 + 1 + 1 + 12 =
		// 18 bytes.
		DataLength = reader . ReadInt32 ( );
		Kind = reader . ReadByte ( );
		Subkind = reader . ReadByte ( );
		// ReadBytes returns fewer than 12 bytes when the stream ends early instead of throwing, so
		// a truncated record leaves HeaderPadding short. The bytes are stored unparsed, and
		// WriteHeader writes them back exactly as held.
		HeaderPadding = reader . ReadBytes ( 12 );
	}
	/// <summary>
	/// Writes the header in exactly the order ReadHeader reads it. A record that is read and
	/// written back without changes therefore produces the same header bytes. BinaryWriter.Write
	/// picks its overload from each field's declared type, and that overload decides how many bytes
	/// each line emits.
	/// </summary>
	private void WriteHeader ( System.IO.BinaryWriter writer )
	{
		BinaryHelper . WriteValue ( writer , HeaderCode );
		BinaryHelper . WriteValue ( writer , Version2 );
		BinaryHelper . WriteValue ( writer , ItemCount );
		BinaryHelper . WriteValue ( writer , Offset );
		BinaryHelper . WriteValue ( writer , Size2 );
		BinaryHelper . WriteValue ( writer , Flags );
		BinaryHelper . WriteValue ( writer , Extra );
		// This line must emit four bytes to match ReadInt32, and Kind and Subkind must emit one
		// byte each to match ReadByte. Changing any of these fields' declared types would change
		// the overload used and shift every later value in the output.
		writer . Write ( DataLength );
		writer . Write ( Kind );
		writer . Write ( Subkind );
		// Writing a byte array emits all of its elements with no length prefix, so HeaderPadding
		// must hold exactly 12 bytes. A longer or shorter array moves everything after it, and a
		// null array makes BinaryWriter throw ArgumentNullException.
		writer . Write ( HeaderPadding );
	}
	/// <summary>
	/// Reads a 26-byte raw block followed by one BinaryHelper word. Deserialize calls it after
	/// PrimaryCount and before SecondaryCount.
	/// </summary>
	private void ReadTrailer ( System.IO.BinaryReader reader )
	{
		// The same short-read rule as the header padding applies here. If fewer than 26 bytes
		// remain, TrailerBytes comes back shorter, and the reads after it start at the wrong place
		// or hit the end of the stream.
		TrailerBytes = reader . ReadBytes ( 26 );
		TrailerValue = BinaryHelper . ReadWord ( reader );
	}
	/// <summary>
	/// Mirrors ReadTrailer. TrailerBytes must still hold 26 bytes for the output to line up with
	/// what ReadTrailer expects, and TrailerValue must follow it directly.
	/// </summary>
	private void WriteTrailer ( System.IO.BinaryWriter writer )
	{
		writer . Write ( TrailerBytes );
		BinaryHelper . WriteValue ( writer , TrailerValue );
	}
	/// <summary>
	/// Reads the detail block: one BinaryHelper dword, then 8 raw bytes, eight little-endian Int32
	/// values (32 bytes) and a 44-byte raw payload. The part after the dword is therefore 8 + 32 +
	/// 44 = 84 bytes.
	/// </summary>
	private void ReadDetail ( System.IO.BinaryReader reader )
	{
		DetailCode = BinaryHelper . ReadDword ( reader );
		DetailBytes = reader . ReadBytes ( 8 );
		// The eight Int32 fields are read in numeric order, DetailInt1 first. WriteDetail relies
		// on that same order to put each value back where it came from.
		DetailInt1 = reader . ReadInt32 ( );
		DetailInt2 = reader . ReadInt32 ( );
		DetailInt3 = reader . ReadInt32 ( );
		DetailInt4 = reader . ReadInt32 ( );
		DetailInt5 = reader . ReadInt32 ( );
		DetailInt6 = reader . ReadInt32 ( );
		DetailInt7 = reader . ReadInt32 ( );
		DetailInt8 = reader . ReadInt32 ( );
		// Like the other raw blocks, the payload is kept as bytes and not interpreted here. A
		// short stream gives a shorter array.
		DetailPayload = reader . ReadBytes ( 44 );
	}
	/// <summary>
	/// Mirrors ReadDetail in the same order. DetailBytes and DetailPayload are written whole, so
	/// they need 8 and 44 bytes respectively for a later ReadDetail to land on the same fields.
	/// </summary>
	private void WriteDetail ( System.IO.BinaryWriter writer )
	{
		BinaryHelper . WriteValue ( writer , DetailCode );
		writer . Write ( DetailBytes );
		writer . Write ( DetailInt1 );
		writer . Write ( DetailInt2 );
		writer . Write ( DetailInt3 );
		writer . Write ( DetailInt4 );
		writer . Write ( DetailInt5 );
		writer . Write ( DetailInt6 );
		writer . Write ( DetailInt7 );
		writer . Write ( DetailInt8 );
		writer . Write ( DetailPayload );
	}
	/// <summary>
	/// Reads the table block of 186 BinaryHelper dwords, TableEntry001 to TableEntry186, in
	/// ascending order. Unlike the sections after it, this block is read for every Version2.
	/// Advance later shifts a subset of these entries.
	/// </summary>
	private void ReadTable ( System.IO.BinaryReader reader )
	{
		// Each line consumes one dword from the reader. The number in each field name is its place
		// in the block, so TableEntry001 is the first value after DetailCount and TableEntry186 is
		// the last.
		TableEntry001 = BinaryHelper . ReadDword ( reader );
		TableEntry002 = BinaryHelper . ReadDword ( reader );
		TableEntry003 = BinaryHelper . ReadDword ( reader );
		TableEntry004 = BinaryHelper . ReadDword ( reader );
		TableEntry005 = BinaryHelper . ReadDword ( reader );
		TableEntry006 = BinaryHelper . ReadDword ( reader );
		TableEntry007 = BinaryHelper . ReadDword ( reader );
		TableEntry008 = BinaryHelper . ReadDword ( reader );
		TableEntry009 = BinaryHelper . ReadDword ( reader );
		TableEntry010 = BinaryHelper . ReadDword ( reader );
		TableEntry011 = BinaryHelper . ReadDword ( reader );
		TableEntry012 = BinaryHelper . ReadDword ( reader );
		TableEntry013 = BinaryHelper . ReadDword ( reader );
		TableEntry014 = BinaryHelper . ReadDword ( reader );
		TableEntry015 = BinaryHelper . ReadDword ( reader );
		TableEntry016 = BinaryHelper . ReadDword ( reader );
		TableEntry017 = BinaryHelper . ReadDword ( reader );
		TableEntry018 = BinaryHelper . ReadDword ( reader );
		TableEntry019 = BinaryHelper . ReadDword ( reader );
		TableEntry020 = BinaryHelper . ReadDword ( reader );
		TableEntry021 = BinaryHelper . ReadDword ( reader );
		TableEntry022 = BinaryHelper . ReadDword ( reader );
		TableEntry023 = BinaryHelper . ReadDword ( reader );
		TableEntry024 = BinaryHelper . ReadDword ( reader );
		TableEntry025 = BinaryHelper . ReadDword ( reader );
		TableEntry026 = BinaryHelper . ReadDword ( reader );
		TableEntry027 = BinaryHelper . ReadDword ( reader );
		TableEntry028 = BinaryHelper . ReadDword ( reader );
		TableEntry029 = BinaryHelper . ReadDword ( reader );
		TableEntry030 = BinaryHelper . ReadDword ( reader );
		TableEntry031 = BinaryHelper . ReadDword ( reader );
		TableEntry032 = BinaryHelper . ReadDword ( reader );
		TableEntry033 = BinaryHelper . ReadDword ( reader );
		TableEntry034 = BinaryHelper . ReadDword ( reader );
		TableEntry035 = BinaryHelper . ReadDword ( reader );
		TableEntry036 = BinaryHelper . ReadDword ( reader );
		TableEntry037 = BinaryHelper . ReadDword ( reader );
		TableEntry038 = BinaryHelper . ReadDword ( reader );
		TableEntry039 = BinaryHelper . ReadDword ( reader );
		TableEntry040 = BinaryHelper . ReadDword ( reader );
		TableEntry041 = BinaryHelper . ReadDword ( reader );
		TableEntry042 = BinaryHelper . ReadDword ( reader );
		TableEntry043 = BinaryHelper . ReadDword ( reader );
		TableEntry044 = BinaryHelper . ReadDword ( reader );
		TableEntry045 = BinaryHelper . ReadDword ( reader );
		TableEntry046 = BinaryHelper . ReadDword ( reader );
		TableEntry047 = BinaryHelper . ReadDword ( reader );
		TableEntry048 = BinaryHelper . ReadDword ( reader );
		TableEntry049 = BinaryHelper . ReadDword ( reader );
		TableEntry050 = BinaryHelper . ReadDword ( reader );
		TableEntry051 = BinaryHelper . ReadDword ( reader );
		TableEntry052 = BinaryHelper . ReadDword ( reader );
		TableEntry053 = BinaryHelper . ReadDword ( reader );
		TableEntry054 = BinaryHelper . ReadDword ( reader );
		TableEntry055 = BinaryHelper . ReadDword ( reader );
		TableEntry056 = BinaryHelper . ReadDword ( reader );
		TableEntry057 = BinaryHelper . ReadDword ( reader );
		TableEntry058 = BinaryHelper . ReadDword ( reader );
		TableEntry059 = BinaryHelper . ReadDword ( reader );
		TableEntry060 = BinaryHelper . ReadDword ( reader );
		TableEntry061 = BinaryHelper . ReadDword ( reader );
		TableEntry062 = BinaryHelper . ReadDword ( reader );
		TableEntry063 = BinaryHelper . ReadDword ( reader );
		TableEntry064 = BinaryHelper . ReadDword ( reader );
		TableEntry065 = BinaryHelper . ReadDword ( reader );
		TableEntry066 = BinaryHelper . ReadDword ( reader );
		TableEntry067 = BinaryHelper . ReadDword ( reader );
		TableEntry068 = BinaryHelper . ReadDword ( reader );
		TableEntry069 = BinaryHelper . ReadDword ( reader );
		TableEntry070 = BinaryHelper . ReadDword ( reader );
		TableEntry071 = BinaryHelper . ReadDword ( reader );
		TableEntry072 = BinaryHelper . ReadDword ( reader );
		TableEntry073 = BinaryHelper . ReadDword ( reader );
		TableEntry074 = BinaryHelper . ReadDword ( reader );
		TableEntry075 = BinaryHelper . ReadDword ( reader );
		TableEntry076 = BinaryHelper . ReadDword ( reader );
		TableEntry077 = BinaryHelper . ReadDword ( reader );
		TableEntry078 = BinaryHelper . ReadDword ( reader );
		TableEntry079 = BinaryHelper . ReadDword ( reader );
		TableEntry080 = BinaryHelper . ReadDword ( reader );
		TableEntry081 = BinaryHelper . ReadDword ( reader );
		TableEntry082 = BinaryHelper . ReadDword ( reader );
		TableEntry083 = BinaryHelper . ReadDword ( reader );
		TableEntry084 = BinaryHelper . ReadDword ( reader );
		TableEntry085 = BinaryHelper . ReadDword ( reader );
		TableEntry086 = BinaryHelper . ReadDword ( reader );
		TableEntry087 = BinaryHelper . ReadDword ( reader );
		TableEntry088 = BinaryHelper . ReadDword ( reader );
		TableEntry089 = BinaryHelper . ReadDword ( reader );
		TableEntry090 = BinaryHelper . ReadDword ( reader );
		TableEntry091 = BinaryHelper . ReadDword ( reader );
		TableEntry092 = BinaryHelper . ReadDword ( reader );
		TableEntry093 = BinaryHelper . ReadDword ( reader );
		TableEntry094 = BinaryHelper . ReadDword ( reader );
		TableEntry095 = BinaryHelper . ReadDword ( reader );
		TableEntry096 = BinaryHelper . ReadDword ( reader );
		TableEntry097 = BinaryHelper . ReadDword ( reader );
		TableEntry098 = BinaryHelper . ReadDword ( reader );
		TableEntry099 = BinaryHelper . ReadDword ( reader );
		// The entries from here on are read the same way. Inserting or removing a line anywhere in
		// this list would misalign every later entry and every section after the table, and
		// WriteTable would need the matching change.
		TableEntry100 = BinaryHelper . ReadDword ( reader );
		TableEntry101 = BinaryHelper . ReadDword ( reader );
		TableEntry102 = BinaryHelper . ReadDword ( reader );
		TableEntry103 = BinaryHelper . ReadDword ( reader );
		TableEntry104 = BinaryHelper . ReadDword ( reader );
		TableEntry105 = BinaryHelper . ReadDword ( reader );
		TableEntry106 = BinaryHelper . ReadDword ( reader );
		TableEntry107 = BinaryHelper . ReadDword ( reader );
		TableEntry108 = BinaryHelper . ReadDword ( reader );
		TableEntry109 = BinaryHelper . ReadDword ( reader );
		TableEntry110 = BinaryHelper . ReadDword ( reader );
		TableEntry111 = BinaryHelper . ReadDword ( reader );
		TableEntry112 = BinaryHelper . ReadDword ( reader );
		TableEntry113 = BinaryHelper . ReadDword ( reader );
		TableEntry114 = BinaryHelper . ReadDword ( reader );
		TableEntry115 = BinaryHelper . ReadDword ( reader );
		TableEntry116 = BinaryHelper . ReadDword ( reader );
		TableEntry117 = BinaryHelper . ReadDword ( reader );
		TableEntry118 = BinaryHelper . ReadDword ( reader );
		TableEntry119 = BinaryHelper . ReadDword ( reader );
		TableEntry120 = BinaryHelper . ReadDword ( reader );
		TableEntry121 = BinaryHelper . ReadDword ( reader );
		TableEntry122 = BinaryHelper . ReadDword ( reader );
		TableEntry123 = BinaryHelper . ReadDword ( reader );
		TableEntry124 = BinaryHelper . ReadDword ( reader );
		TableEntry125 = BinaryHelper . ReadDword ( reader );
		TableEntry126 = BinaryHelper . ReadDword ( reader );
		TableEntry127 = BinaryHelper . ReadDword ( reader );
		TableEntry128 = BinaryHelper . ReadDword ( reader );
		TableEntry129 = BinaryHelper . ReadDword ( reader );
		TableEntry130 = BinaryHelper . ReadDword ( reader );
		TableEntry131 = BinaryHelper . ReadDword ( reader );
		TableEntry132 = BinaryHelper . ReadDword ( reader );
		TableEntry133 = BinaryHelper . ReadDword ( reader );
		TableEntry134 = BinaryHelper . ReadDword ( reader );
		TableEntry135 = BinaryHelper . ReadDword ( reader );
		TableEntry136 = BinaryHelper . ReadDword ( reader );
		TableEntry137 = BinaryHelper . ReadDword ( reader );
		TableEntry138 = BinaryHelper . ReadDword ( reader );
		TableEntry139 = BinaryHelper . ReadDword ( reader );
		TableEntry140 = BinaryHelper . ReadDword ( reader );
		TableEntry141 = BinaryHelper . ReadDword ( reader );
		TableEntry142 = BinaryHelper . ReadDword ( reader );
		TableEntry143 = BinaryHelper . ReadDword ( reader );
		TableEntry144 = BinaryHelper . ReadDword ( reader );
		TableEntry145 = BinaryHelper . ReadDword ( reader );
		TableEntry146 = BinaryHelper . ReadDword ( reader );
		TableEntry147 = BinaryHelper . ReadDword ( reader );
		TableEntry148 = BinaryHelper . ReadDword ( reader );
		TableEntry149 = BinaryHelper . ReadDword ( reader );
		TableEntry150 = BinaryHelper . ReadDword ( reader );
		TableEntry151 = BinaryHelper . ReadDword ( reader );
		TableEntry152 = BinaryHelper . ReadDword ( reader );
		TableEntry153 = BinaryHelper . ReadDword ( reader );
		TableEntry154 = BinaryHelper . ReadDword ( reader );
		TableEntry155 = BinaryHelper . ReadDword ( reader );
		TableEntry156 = BinaryHelper . ReadDword ( reader );
		TableEntry157 = BinaryHelper . ReadDword ( reader );
		TableEntry158 = BinaryHelper . ReadDword ( reader );
		TableEntry159 = BinaryHelper . ReadDword ( reader );
		TableEntry160 = BinaryHelper . ReadDword ( reader );
		TableEntry161 = BinaryHelper . ReadDword ( reader );
		TableEntry162 = BinaryHelper . ReadDword ( reader );
		TableEntry163 = BinaryHelper . ReadDword ( reader );
		TableEntry164 = BinaryHelper . ReadDword ( reader );
		TableEntry165 = BinaryHelper . ReadDword ( reader );
		TableEntry166 = BinaryHelper . ReadDword ( reader );
		TableEntry167 = BinaryHelper . ReadDword ( reader );
		TableEntry168 = BinaryHelper . ReadDword ( reader );
		TableEntry169 = BinaryHelper . ReadDword ( reader );
		TableEntry170 = BinaryHelper . ReadDword ( reader );
		TableEntry171 = BinaryHelper . ReadDword ( reader );
		TableEntry172 = BinaryHelper . ReadDword ( reader );
		TableEntry173 = BinaryHelper . ReadDword ( reader );
		TableEntry174 = BinaryHelper . ReadDword ( reader );
		TableEntry175 = BinaryHelper . ReadDword ( reader );
		TableEntry176 = BinaryHelper . ReadDword ( reader );
		TableEntry177 = BinaryHelper . ReadDword ( reader );
		TableEntry178 = BinaryHelper . ReadDword ( reader );
		TableEntry179 = BinaryHelper . ReadDword ( reader );
		TableEntry180 = BinaryHelper . ReadDword ( reader );
		TableEntry181 = BinaryHelper . ReadDword ( reader );
		TableEntry182 = BinaryHelper . ReadDword ( reader );
		TableEntry183 = BinaryHelper . ReadDword ( reader );
		TableEntry184 = BinaryHelper . ReadDword ( reader );
		TableEntry185 = BinaryHelper . ReadDword ( reader );
		TableEntry186 = BinaryHelper . ReadDword ( reader );
	}
	/// <summary>
	/// Writes the 186 table entries in the same ascending order that ReadTable reads them. Entries
	/// changed by Advance are written back in their own slots, so the block keeps its layout.
	/// </summary>
	private void WriteTable ( System.IO.BinaryWriter writer )
	{
		// A write here lines up with TableEntry001 in ReadTable only while both lists keep the
		// same length and order.
		BinaryHelper . WriteValue ( writer , TableEntry001 );
		BinaryHelper . WriteValue ( writer , TableEntry002 );
		BinaryHelper . WriteValue ( writer , TableEntry003 );
		BinaryHelper . WriteValue ( writer , TableEntry004 );
		BinaryHelper . WriteValue ( writer , TableEntry005 );
		BinaryHelper . WriteValue ( writer , TableEntry006 );
		BinaryHelper . WriteValue ( writer , TableEntry007 );
		BinaryHelper . WriteValue ( writer , TableEntry008 );
		BinaryHelper . WriteValue ( writer , TableEntry009 );
		BinaryHelper . WriteValue ( writer , TableEntry010 );
		BinaryHelper . WriteValue ( writer , TableEntry011 );
		BinaryHelper . WriteValue ( writer , TableEntry012 );
		BinaryHelper . WriteValue ( writer , TableEntry013 );
		BinaryHelper . WriteValue ( writer , TableEntry014 );
		BinaryHelper . WriteValue ( writer , TableEntry015 );
		BinaryHelper . WriteValue ( writer , TableEntry016 );
		BinaryHelper . WriteValue ( writer , TableEntry017 );
		BinaryHelper . WriteValue ( writer , TableEntry018 );
		BinaryHelper . WriteValue ( writer , TableEntry019 );
		BinaryHelper . WriteValue ( writer , TableEntry020 );
		BinaryHelper . WriteValue ( writer , TableEntry021 );
		BinaryHelper . WriteValue ( writer , TableEntry022 );
		BinaryHelper . WriteValue ( writer , TableEntry023 );
		BinaryHelper . WriteValue ( writer , TableEntry024 );
		BinaryHelper . WriteValue ( writer , TableEntry025 );
		BinaryHelper . WriteValue ( writer , TableEntry026 );
		BinaryHelper . WriteValue ( writer , TableEntry027 );
		BinaryHelper . WriteValue ( writer , TableEntry028 );
		BinaryHelper . WriteValue ( writer , TableEntry029 );
		BinaryHelper . WriteValue ( writer , TableEntry030 );
		BinaryHelper . WriteValue ( writer , TableEntry031 );
		BinaryHelper . WriteValue ( writer , TableEntry032 );
		BinaryHelper . WriteValue ( writer , TableEntry033 );
		BinaryHelper . WriteValue ( writer , TableEntry034 );
		BinaryHelper . WriteValue ( writer , TableEntry035 );
		BinaryHelper . WriteValue ( writer , TableEntry036 );
		BinaryHelper . WriteValue ( writer , TableEntry037 );
		BinaryHelper . WriteValue ( writer , TableEntry038 );
		BinaryHelper . WriteValue ( writer , TableEntry039 );
		BinaryHelper . WriteValue ( writer , TableEntry040 );
		BinaryHelper . WriteValue ( writer , TableEntry041 );
		BinaryHelper . WriteValue ( writer , TableEntry042 );
		BinaryHelper . WriteValue ( writer , TableEntry043 );
		BinaryHelper . WriteValue ( writer , TableEntry044 );
		BinaryHelper . WriteValue ( writer , TableEntry045 );
		BinaryHelper . WriteValue ( writer , TableEntry046 );
		BinaryHelper . WriteValue ( writer , TableEntry047 );
		BinaryHelper . WriteValue ( writer , TableEntry048 );
		BinaryHelper . WriteValue ( writer , TableEntry049 );
		BinaryHelper . WriteValue ( writer , TableEntry050 );
		BinaryHelper . WriteValue ( writer , TableEntry051 );
		BinaryHelper . WriteValue ( writer , TableEntry052 );
		BinaryHelper . WriteValue ( writer , TableEntry053 );
		BinaryHelper . WriteValue ( writer , TableEntry054 );
		BinaryHelper . WriteValue ( writer , TableEntry055 );
		BinaryHelper . WriteValue ( writer , TableEntry056 );
		BinaryHelper . WriteValue ( writer , TableEntry057 );
		BinaryHelper . WriteValue ( writer , TableEntry058 );
		BinaryHelper . WriteValue ( writer , TableEntry059 );
		BinaryHelper . WriteValue ( writer , TableEntry060 );
		BinaryHelper . WriteValue ( writer , TableEntry061 );
		BinaryHelper . WriteValue ( writer , TableEntry062 );
		BinaryHelper . WriteValue ( writer , TableEntry063 );
		BinaryHelper . WriteValue ( writer , TableEntry064 );
		BinaryHelper . WriteValue ( writer , TableEntry065 );
		BinaryHelper . WriteValue ( writer , TableEntry066 );
		BinaryHelper . WriteValue ( writer , TableEntry067 );
		BinaryHelper . WriteValue ( writer , TableEntry068 );
		BinaryHelper . WriteValue ( writer , TableEntry069 );
		BinaryHelper . WriteValue ( writer , TableEntry070 );
		BinaryHelper . WriteValue ( writer , TableEntry071 );
		BinaryHelper . WriteValue ( writer , TableEntry072 );
		BinaryHelper . WriteValue ( writer , TableEntry073 );
		BinaryHelper . WriteValue ( writer , TableEntry074 );
		BinaryHelper . WriteValue ( writer , TableEntry075 );
		BinaryHelper . WriteValue ( writer , TableEntry076 );
		BinaryHelper . WriteValue ( writer , TableEntry077 );
		BinaryHelper . WriteValue ( writer , TableEntry078 );
		BinaryHelper . WriteValue ( writer , TableEntry079 );
		BinaryHelper . WriteValue ( writer , TableEntry080 );
		BinaryHelper . WriteValue ( writer , TableEntry081 );
		BinaryHelper . WriteValue ( writer , TableEntry082 );
		BinaryHelper . WriteValue ( writer , TableEntry083 );
		BinaryHelper . WriteValue ( writer , TableEntry084 );
		BinaryHelper . WriteValue ( writer , TableEntry085 );
		BinaryHelper . WriteValue ( writer , TableEntry086 );
		BinaryHelper . WriteValue ( writer , TableEntry087 );
		BinaryHelper . WriteValue ( writer , TableEntry088 );
		BinaryHelper . WriteValue ( writer , TableEntry089 );
		BinaryHelper . WriteValue ( writer , TableEntry090 );
		BinaryHelper . WriteValue ( writer , TableEntry091 );
		BinaryHelper . WriteValue ( writer , TableEntry092 );
		BinaryHelper . WriteValue ( writer , TableEntry093 );
		BinaryHelper . WriteValue ( writer , TableEntry094 );
		BinaryHelper . WriteValue ( writer , TableEntry095 );
		BinaryHelper . WriteValue ( writer , TableEntry096 );
		BinaryHelper . WriteValue ( writer , TableEntry097 );
		BinaryHelper . WriteValue ( writer , TableEntry098 );
		BinaryHelper . WriteValue ( writer , TableEntry099 );
		BinaryHelper . WriteValue ( writer , TableEntry100 );
		BinaryHelper . WriteValue ( writer , TableEntry101 );
		BinaryHelper . WriteValue ( writer , TableEntry102 );
		BinaryHelper . WriteValue ( writer , TableEntry103 );
		BinaryHelper . WriteValue ( writer , TableEntry104 );
		BinaryHelper . WriteValue ( writer , TableEntry105 );
		BinaryHelper . WriteValue ( writer , TableEntry106 );
		BinaryHelper . WriteValue ( writer , TableEntry107 );
		BinaryHelper . WriteValue ( writer , TableEntry108 );
		BinaryHelper . WriteValue ( writer , TableEntry109 );
		BinaryHelper . WriteValue ( writer , TableEntry110 );
		BinaryHelper . WriteValue ( writer , TableEntry111 );
		BinaryHelper . WriteValue ( writer , TableEntry112 );
		BinaryHelper . WriteValue ( writer , TableEntry113 );
		BinaryHelper . WriteValue ( writer , TableEntry114 );
		BinaryHelper . WriteValue ( writer , TableEntry115 );
		BinaryHelper . WriteValue ( writer , TableEntry116 );
		BinaryHelper . WriteValue ( writer , TableEntry117 );
		BinaryHelper . WriteValue ( writer , TableEntry118 );
		BinaryHelper . WriteValue ( writer , TableEntry119 );
		BinaryHelper . WriteValue ( writer , TableEntry120 );
		BinaryHelper . WriteValue ( writer , TableEntry121 );
		BinaryHelper . WriteValue ( writer , TableEntry122 );
		BinaryHelper . WriteValue ( writer , TableEntry123 );
		BinaryHelper . WriteValue ( writer , TableEntry124 );
		BinaryHelper . WriteValue ( writer , TableEntry125 );
		BinaryHelper . WriteValue ( writer , TableEntry126 );
		BinaryHelper . WriteValue ( writer , TableEntry127 );
		BinaryHelper . WriteValue ( writer , TableEntry128 );
		BinaryHelper . WriteValue ( writer , TableEntry129 );
		BinaryHelper . WriteValue ( writer , TableEntry130 );
		BinaryHelper . WriteValue ( writer , TableEntry131 );
		BinaryHelper . WriteValue ( writer , TableEntry132 );
		BinaryHelper . WriteValue ( writer , TableEntry133 );
		BinaryHelper . WriteValue ( writer , TableEntry134 );
		BinaryHelper . WriteValue ( writer , TableEntry135 );
		BinaryHelper . WriteValue ( writer , TableEntry136 );
		BinaryHelper . WriteValue ( writer , TableEntry137 );
		BinaryHelper . WriteValue ( writer , TableEntry138 );
		BinaryHelper . WriteValue ( writer , TableEntry139 );
		BinaryHelper . WriteValue ( writer , TableEntry140 );
		BinaryHelper . WriteValue ( writer , TableEntry141 );
		BinaryHelper . WriteValue ( writer , TableEntry142 );
		BinaryHelper . WriteValue ( writer , TableEntry143 );
		BinaryHelper . WriteValue ( writer , TableEntry144 );
		BinaryHelper . WriteValue ( writer , TableEntry145 );
		BinaryHelper . WriteValue ( writer , TableEntry146 );
		BinaryHelper . WriteValue ( writer , TableEntry147 );
		BinaryHelper . WriteValue ( writer , TableEntry148 );
		BinaryHelper . WriteValue ( writer , TableEntry149 );
		BinaryHelper . WriteValue ( writer , TableEntry150 );
		BinaryHelper . WriteValue ( writer , TableEntry151 );
		BinaryHelper . WriteValue ( writer , TableEntry152 );
		BinaryHelper . WriteValue ( writer , TableEntry153 );
		BinaryHelper . WriteValue ( writer , TableEntry154 );
		BinaryHelper . WriteValue ( writer , TableEntry155 );
		BinaryHelper . WriteValue ( writer , TableEntry156 );
		BinaryHelper . WriteValue ( writer , TableEntry157 );
		BinaryHelper . WriteValue ( writer , TableEntry158 );
		BinaryHelper . WriteValue ( writer , TableEntry159 );
		BinaryHelper . WriteValue ( writer , TableEntry160 );
		BinaryHelper . WriteValue ( writer , TableEntry161 );
		BinaryHelper . WriteValue ( writer , TableEntry162 );
		BinaryHelper . WriteValue ( writer , TableEntry163 );
		BinaryHelper . WriteValue ( writer , TableEntry164 );
		BinaryHelper . WriteValue ( writer , TableEntry165 );
		BinaryHelper . WriteValue ( writer , TableEntry166 );
		BinaryHelper . WriteValue ( writer , TableEntry167 );
		BinaryHelper . WriteValue ( writer , TableEntry168 );
		BinaryHelper . WriteValue ( writer , TableEntry169 );
		BinaryHelper . WriteValue ( writer , TableEntry170 );
		BinaryHelper . WriteValue ( writer , TableEntry171 );
		BinaryHelper . WriteValue ( writer , TableEntry172 );
		BinaryHelper . WriteValue ( writer , TableEntry173 );
		BinaryHelper . WriteValue ( writer , TableEntry174 );
		BinaryHelper . WriteValue ( writer , TableEntry175 );
		BinaryHelper . WriteValue ( writer , TableEntry176 );
		BinaryHelper . WriteValue ( writer , TableEntry177 );
		BinaryHelper . WriteValue ( writer , TableEntry178 );
		BinaryHelper . WriteValue ( writer , TableEntry179 );
		BinaryHelper . WriteValue ( writer , TableEntry180 );
		BinaryHelper . WriteValue ( writer , TableEntry181 );
		BinaryHelper . WriteValue ( writer , TableEntry182 );
		BinaryHelper . WriteValue ( writer , TableEntry183 );
		BinaryHelper . WriteValue ( writer , TableEntry184 );
		BinaryHelper . WriteValue ( writer , TableEntry185 );
		BinaryHelper . WriteValue ( writer , TableEntry186 );
	}
	/// <summary>
	/// Reads 30 dwords, IndexEntry001 to IndexEntry030. Deserialize calls it only when Version2 is
	/// at least 217. For smaller versions this method does not run and these fields are not read.
	/// </summary>
	private void ReadIndex ( System.IO.BinaryReader reader )
	{
		IndexEntry001 = BinaryHelper . ReadDword ( reader );
		IndexEntry002 = BinaryHelper . ReadDword ( reader );
		IndexEntry003 = BinaryHelper . ReadDword ( reader );
		IndexEntry004 = BinaryHelper . ReadDword ( reader );
		IndexEntry005 = BinaryHelper . ReadDword ( reader );
		IndexEntry006 = BinaryHelper . ReadDword ( reader );
		IndexEntry007 = BinaryHelper . ReadDword ( reader );
		IndexEntry008 = BinaryHelper . ReadDword ( reader );
		IndexEntry009 = BinaryHelper . ReadDword ( reader );
		IndexEntry010 = BinaryHelper . ReadDword ( reader );
		IndexEntry011 = BinaryHelper . ReadDword ( reader );
		IndexEntry012 = BinaryHelper . ReadDword ( reader );
		IndexEntry013 = BinaryHelper . ReadDword ( reader );
		IndexEntry014 = BinaryHelper . ReadDword ( reader );
		IndexEntry015 = BinaryHelper . ReadDword ( reader );
		IndexEntry016 = BinaryHelper . ReadDword ( reader );
		IndexEntry017 = BinaryHelper . ReadDword ( reader );
		IndexEntry018 = BinaryHelper . ReadDword ( reader );
		IndexEntry019 = BinaryHelper . ReadDword ( reader );
		IndexEntry020 = BinaryHelper . ReadDword ( reader );
		IndexEntry021 = BinaryHelper . ReadDword ( reader );
		IndexEntry022 = BinaryHelper . ReadDword ( reader );
		IndexEntry023 = BinaryHelper . ReadDword ( reader );
		IndexEntry024 = BinaryHelper . ReadDword ( reader );
		IndexEntry025 = BinaryHelper . ReadDword ( reader );
		IndexEntry026 = BinaryHelper . ReadDword ( reader );
		IndexEntry027 = BinaryHelper . ReadDword ( reader );
		IndexEntry028 = BinaryHelper . ReadDword ( reader );
		IndexEntry029 = BinaryHelper . ReadDword ( reader );
		IndexEntry030 = BinaryHelper . ReadDword ( reader );
	}
	/// <summary>
	/// Writes the 30 index entries. Serialize calls it under the same Version2 &gt;= 217 test that
	/// guards ReadIndex, so a record with a lower version writes none of them, whatever they hold.
	/// </summary>
	private void WriteIndex ( System.IO.BinaryWriter writer )
	{
		BinaryHelper . WriteValue ( writer , IndexEntry001 );
		BinaryHelper . WriteValue ( writer , IndexEntry002 );
		BinaryHelper . WriteValue ( writer , IndexEntry003 );
		BinaryHelper . WriteValue ( writer , IndexEntry004 );
		BinaryHelper . WriteValue ( writer , IndexEntry005 );
		BinaryHelper . WriteValue ( writer , IndexEntry006 );
		BinaryHelper . WriteValue ( writer , IndexEntry007 );
		BinaryHelper . WriteValue ( writer , IndexEntry008 );
		BinaryHelper . WriteValue ( writer , IndexEntry009 );
		BinaryHelper . WriteValue ( writer , IndexEntry010 );
		BinaryHelper . WriteValue ( writer , IndexEntry011 );
		BinaryHelper . WriteValue ( writer , IndexEntry012 );
		BinaryHelper . WriteValue ( writer , IndexEntry013 );
		BinaryHelper . WriteValue ( writer , IndexEntry014 );
		BinaryHelper . WriteValue ( writer , IndexEntry015 );
		BinaryHelper . WriteValue ( writer , IndexEntry016 );
		BinaryHelper . WriteValue ( writer , IndexEntry017 );
		BinaryHelper . WriteValue ( writer , IndexEntry018 );
		BinaryHelper . WriteValue ( writer , IndexEntry019 );
		BinaryHelper . WriteValue ( writer , IndexEntry020 );
		BinaryHelper . WriteValue ( writer , IndexEntry021 );
		BinaryHelper . WriteValue ( writer , IndexEntry022 );
		BinaryHelper . WriteValue ( writer , IndexEntry023 );
		BinaryHelper . WriteValue ( writer , IndexEntry024 );
		BinaryHelper . WriteValue ( writer , IndexEntry025 );
		BinaryHelper . WriteValue ( writer , IndexEntry026 );
		BinaryHelper . WriteValue ( writer , IndexEntry027 );
		BinaryHelper . WriteValue ( writer , IndexEntry028 );
		BinaryHelper . WriteValue ( writer , IndexEntry029 );
		BinaryHelper . WriteValue ( writer , IndexEntry030 );
	}
	/// <summary>
	/// Reads 56 dwords, OffsetEntry001 to OffsetEntry056, present only when Version2 is at least
	/// 257. Advance does not adjust these values.
	/// </summary>
	private void ReadOffsets ( System.IO.BinaryReader reader )
	{
		OffsetEntry001 = BinaryHelper . ReadDword ( reader );
		OffsetEntry002 = BinaryHelper . ReadDword ( reader );
		OffsetEntry003 = BinaryHelper . ReadDword ( reader );
		OffsetEntry004 = BinaryHelper . ReadDword ( reader );
		OffsetEntry005 = BinaryHelper . ReadDword ( reader );
		OffsetEntry006 = BinaryHelper . ReadDword ( reader );
		OffsetEntry007 = BinaryHelper . ReadDword ( reader );
		OffsetEntry008 = BinaryHelper . ReadDword ( reader );
		OffsetEntry009 = BinaryHelper . ReadDword ( reader );
		OffsetEntry010 = BinaryHelper . ReadDword ( reader );
		OffsetEntry011 = BinaryHelper . ReadDword ( reader );
		OffsetEntry012 = BinaryHelper . ReadDword ( reader );
		OffsetEntry013 = BinaryHelper . ReadDword ( reader );
		OffsetEntry014 = BinaryHelper . ReadDword ( reader );
		OffsetEntry015 = BinaryHelper . ReadDword ( reader );
		OffsetEntry016 = BinaryHelper . ReadDword ( reader );
		OffsetEntry017 = BinaryHelper . ReadDword ( reader );
		OffsetEntry018 = BinaryHelper . ReadDword ( reader );
		OffsetEntry019 = BinaryHelper . ReadDword ( reader );
		OffsetEntry020 = BinaryHelper . ReadDword ( reader );
		OffsetEntry021 = BinaryHelper . ReadDword ( reader );
		OffsetEntry022 = BinaryHelper . ReadDword ( reader );
		OffsetEntry023 = BinaryHelper . ReadDword ( reader );
		OffsetEntry024 = BinaryHelper . ReadDword ( reader );
		OffsetEntry025 = BinaryHelper . ReadDword ( reader );
		OffsetEntry026 = BinaryHelper . ReadDword ( reader );
		OffsetEntry027 = BinaryHelper . ReadDword ( reader );
		OffsetEntry028 = BinaryHelper . ReadDword ( reader );
		OffsetEntry029 = BinaryHelper . ReadDword ( reader );
		OffsetEntry030 = BinaryHelper . ReadDword ( reader );
		OffsetEntry031 = BinaryHelper . ReadDword ( reader );
		OffsetEntry032 = BinaryHelper . ReadDword ( reader );
		OffsetEntry033 = BinaryHelper . ReadDword ( reader );
		OffsetEntry034 = BinaryHelper . ReadDword ( reader );
		OffsetEntry035 = BinaryHelper . ReadDword ( reader );
		OffsetEntry036 = BinaryHelper . ReadDword ( reader );
		OffsetEntry037 = BinaryHelper . ReadDword ( reader );
		OffsetEntry038 = BinaryHelper . ReadDword ( reader );
		OffsetEntry039 = BinaryHelper . ReadDword ( reader );
		OffsetEntry040 = BinaryHelper . ReadDword ( reader );
		OffsetEntry041 = BinaryHelper . ReadDword ( reader );
		OffsetEntry042 = BinaryHelper . ReadDword ( reader );
		OffsetEntry043 = BinaryHelper . ReadDword ( reader );
		OffsetEntry044 = BinaryHelper . ReadDword ( reader );
		OffsetEntry045 = BinaryHelper . ReadDword ( reader );
		OffsetEntry046 = BinaryHelper . ReadDword ( reader );
		OffsetEntry047 = BinaryHelper . ReadDword ( reader );
		OffsetEntry048 = BinaryHelper . ReadDword ( reader );
		OffsetEntry049 = BinaryHelper . ReadDword ( reader );
		OffsetEntry050 = BinaryHelper . ReadDword ( reader );
		OffsetEntry051 = BinaryHelper . ReadDword ( reader );
		OffsetEntry052 = BinaryHelper . ReadDword ( reader );
		OffsetEntry053 = BinaryHelper . ReadDword ( reader );
		OffsetEntry054 = BinaryHelper . ReadDword ( reader );
		OffsetEntry055 = BinaryHelper . ReadDword ( reader );
		OffsetEntry056 = BinaryHelper . ReadDword ( reader );
	}
	/// <summary>
	/// Writes the 56 offset entries under the same Version2 &gt;= 257 test, in the order
	/// ReadOffsets reads them.
	/// </summary>
	private void WriteOffsets ( System.IO.BinaryWriter writer )
	{
		BinaryHelper . WriteValue ( writer , OffsetEntry001 );
		BinaryHelper . WriteValue ( writer , OffsetEntry002 );
		BinaryHelper . WriteValue ( writer , OffsetEntry003 );
		BinaryHelper . WriteValue ( writer , OffsetEntry004 );
		BinaryHelper . WriteValue ( writer , OffsetEntry005 );
		BinaryHelper . WriteValue ( writer , OffsetEntry006 );
		BinaryHelper . WriteValue ( writer , OffsetEntry007 );
		BinaryHelper . WriteValue ( writer , OffsetEntry008 );
		BinaryHelper . WriteValue ( writer , OffsetEntry009 );
		BinaryHelper . WriteValue ( writer , OffsetEntry010 );
		BinaryHelper . WriteValue ( writer , OffsetEntry011 );
		BinaryHelper . WriteValue ( writer , OffsetEntry012 );
		BinaryHelper . WriteValue ( writer , OffsetEntry013 );
		BinaryHelper . WriteValue ( writer , OffsetEntry014 );
		BinaryHelper . WriteValue ( writer , OffsetEntry015 );
		BinaryHelper . WriteValue ( writer , OffsetEntry016 );
		BinaryHelper . WriteValue ( writer , OffsetEntry017 );
		BinaryHelper . WriteValue ( writer , OffsetEntry018 );
		BinaryHelper . WriteValue ( writer , OffsetEntry019 );
		BinaryHelper . WriteValue ( writer , OffsetEntry020 );
		BinaryHelper . WriteValue ( writer , OffsetEntry021 );
		BinaryHelper . WriteValue ( writer , OffsetEntry022 );
		BinaryHelper . WriteValue ( writer , OffsetEntry023 );
		BinaryHelper . WriteValue ( writer , OffsetEntry024 );
		BinaryHelper . WriteValue ( writer , OffsetEntry025 );
		BinaryHelper . WriteValue ( writer , OffsetEntry026 );
		BinaryHelper . WriteValue ( writer , OffsetEntry027 );
		BinaryHelper . WriteValue ( writer , OffsetEntry028 );
		BinaryHelper . WriteValue ( writer , OffsetEntry029 );
		BinaryHelper . WriteValue ( writer , OffsetEntry030 );
		BinaryHelper . WriteValue ( writer , OffsetEntry031 );
		BinaryHelper . WriteValue ( writer , OffsetEntry032 );
		BinaryHelper . WriteValue ( writer , OffsetEntry033 );
		BinaryHelper . WriteValue ( writer , OffsetEntry034 );
		BinaryHelper . WriteValue ( writer , OffsetEntry035 );
		BinaryHelper . WriteValue ( writer , OffsetEntry036 );
		BinaryHelper . WriteValue ( writer , OffsetEntry037 );
		BinaryHelper . WriteValue ( writer , OffsetEntry038 );
		BinaryHelper . WriteValue ( writer , OffsetEntry039 );
		BinaryHelper . WriteValue ( writer , OffsetEntry040 );
		BinaryHelper . WriteValue ( writer , OffsetEntry041 );
		BinaryHelper . WriteValue ( writer , OffsetEntry042 );
		BinaryHelper . WriteValue ( writer , OffsetEntry043 );
		BinaryHelper . WriteValue ( writer , OffsetEntry044 );
		BinaryHelper . WriteValue ( writer , OffsetEntry045 );
		BinaryHelper . WriteValue ( writer , OffsetEntry046 );
		BinaryHelper . WriteValue ( writer , OffsetEntry047 );
		BinaryHelper . WriteValue ( writer , OffsetEntry048 );
		BinaryHelper . WriteValue ( writer , OffsetEntry049 );
		BinaryHelper . WriteValue ( writer , OffsetEntry050 );
		BinaryHelper . WriteValue ( writer , OffsetEntry051 );
		BinaryHelper . WriteValue ( writer , OffsetEntry052 );
		BinaryHelper . WriteValue ( writer , OffsetEntry053 );
		BinaryHelper . WriteValue ( writer , OffsetEntry054 );
		BinaryHelper . WriteValue ( writer , OffsetEntry055 );
		BinaryHelper . WriteValue ( writer , OffsetEntry056 );
	}
	/// <summary>
	/// Reads 56 dwords, LinkEntry001 to LinkEntry056, present only when Version2 is at least 268.
	/// The block follows the offsets directly.
	/// </summary>
	private void ReadLinks ( System.IO.BinaryReader reader )
	{
		LinkEntry001 = BinaryHelper . ReadDword ( reader );
		LinkEntry002 = BinaryHelper . ReadDword ( reader );
		LinkEntry003 = BinaryHelper . ReadDword ( reader );
		LinkEntry004 = BinaryHelper . ReadDword ( reader );
		LinkEntry005 = BinaryHelper . ReadDword ( reader );
		LinkEntry006 = BinaryHelper . ReadDword ( reader );
		LinkEntry007 = BinaryHelper . ReadDword ( reader );
		LinkEntry008 = BinaryHelper . ReadDword ( reader );
		LinkEntry009 = BinaryHelper . ReadDword ( reader );
		LinkEntry010 = BinaryHelper . ReadDword ( reader );
		LinkEntry011 = BinaryHelper . ReadDword ( reader );
		LinkEntry012 = BinaryHelper . ReadDword ( reader );
		LinkEntry013 = BinaryHelper . ReadDword ( reader );
		LinkEntry014 = BinaryHelper . ReadDword ( reader );
		LinkEntry015 = BinaryHelper . ReadDword ( reader );
		LinkEntry016 = BinaryHelper . ReadDword ( reader );
		LinkEntry017 = BinaryHelper . ReadDword ( reader );
		LinkEntry018 = BinaryHelper . ReadDword ( reader );
		LinkEntry019 = BinaryHelper . ReadDword ( reader );
		LinkEntry020 = BinaryHelper . ReadDword ( reader );
		LinkEntry021 = BinaryHelper . ReadDword ( reader );
		LinkEntry022 = BinaryHelper . ReadDword ( reader );
		LinkEntry023 = BinaryHelper . ReadDword ( reader );
		LinkEntry024 = BinaryHelper . ReadDword ( reader );
		LinkEntry025 = BinaryHelper . ReadDword ( reader );
		LinkEntry026 = BinaryHelper . ReadDword ( reader );
		LinkEntry027 = BinaryHelper . ReadDword ( reader );
		LinkEntry028 = BinaryHelper . ReadDword ( reader );
		LinkEntry029 = BinaryHelper . ReadDword ( reader );
		LinkEntry030 = BinaryHelper . ReadDword ( reader );
		LinkEntry031 = BinaryHelper . ReadDword ( reader );
		LinkEntry032 = BinaryHelper . ReadDword ( reader );
		LinkEntry033 = BinaryHelper . ReadDword ( reader );
		LinkEntry034 = BinaryHelper . ReadDword ( reader );
		LinkEntry035 = BinaryHelper . ReadDword ( reader );
		LinkEntry036 = BinaryHelper . ReadDword ( reader );
		LinkEntry037 = BinaryHelper . ReadDword ( reader );
		LinkEntry038 = BinaryHelper . ReadDword ( reader );
		LinkEntry039 = BinaryHelper . ReadDword ( reader );
		LinkEntry040 = BinaryHelper . ReadDword ( reader );
		LinkEntry041 = BinaryHelper . ReadDword ( reader );
		LinkEntry042 = BinaryHelper . ReadDword ( reader );
		LinkEntry043 = BinaryHelper . ReadDword ( reader );
		LinkEntry044 = BinaryHelper . ReadDword ( reader );
		LinkEntry045 = BinaryHelper . ReadDword ( reader );
		LinkEntry046 = BinaryHelper . ReadDword ( reader );
		LinkEntry047 = BinaryHelper . ReadDword ( reader );
		LinkEntry048 = BinaryHelper . ReadDword ( reader );
		LinkEntry049 = BinaryHelper . ReadDword ( reader );
		LinkEntry050 = BinaryHelper . ReadDword ( reader );
		LinkEntry051 = BinaryHelper . ReadDword ( reader );
		LinkEntry052 = BinaryHelper . ReadDword ( reader );
		LinkEntry053 = BinaryHelper . ReadDword ( reader );
		LinkEntry054 = BinaryHelper . ReadDword ( reader );
		LinkEntry055 = BinaryHelper . ReadDword ( reader );
		LinkEntry056 = BinaryHelper . ReadDword ( reader );
	}
	/// <summary>
	/// Writes the 56 link entries, called only when Version2 &gt;= 268, in the order ReadLinks
	/// reads them.
	/// </summary>
	private void WriteLinks ( System.IO.BinaryWriter writer )
	{
		BinaryHelper . WriteValue ( writer , LinkEntry001 );
		BinaryHelper . WriteValue ( writer , LinkEntry002 );
		BinaryHelper . WriteValue ( writer , LinkEntry003 );
		BinaryHelper . WriteValue ( writer , LinkEntry004 );
		BinaryHelper . WriteValue ( writer , LinkEntry005 );
		BinaryHelper . WriteValue ( writer , LinkEntry006 );
		BinaryHelper . WriteValue ( writer , LinkEntry007 );
		BinaryHelper . WriteValue ( writer , LinkEntry008 );
		BinaryHelper . WriteValue ( writer , LinkEntry009 );
		BinaryHelper . WriteValue ( writer , LinkEntry010 );
		BinaryHelper . WriteValue ( writer , LinkEntry011 );
		BinaryHelper . WriteValue ( writer , LinkEntry012 );
		BinaryHelper . WriteValue ( writer , LinkEntry013 );
		BinaryHelper . WriteValue ( writer , LinkEntry014 );
		BinaryHelper . WriteValue ( writer , LinkEntry015 );
		BinaryHelper . WriteValue ( writer , LinkEntry016 );
		BinaryHelper . WriteValue ( writer , LinkEntry017 );
		BinaryHelper . WriteValue ( writer , LinkEntry018 );
		BinaryHelper . WriteValue ( writer , LinkEntry019 );
		BinaryHelper . WriteValue ( writer , LinkEntry020 );
		BinaryHelper . WriteValue ( writer , LinkEntry021 );
		BinaryHelper . WriteValue ( writer , LinkEntry022 );
		BinaryHelper . WriteValue ( writer , LinkEntry023 );
		BinaryHelper . WriteValue ( writer , LinkEntry024 );
		BinaryHelper . WriteValue ( writer , LinkEntry025 );
		BinaryHelper . WriteValue ( writer , LinkEntry026 );
		BinaryHelper . WriteValue ( writer , LinkEntry027 );
		BinaryHelper . WriteValue ( writer , LinkEntry028 );
		BinaryHelper . WriteValue ( writer , LinkEntry029 );
		BinaryHelper . WriteValue ( writer , LinkEntry030 );
		BinaryHelper . WriteValue ( writer , LinkEntry031 );
		BinaryHelper . WriteValue ( writer , LinkEntry032 );
		BinaryHelper . WriteValue ( writer , LinkEntry033 );
		BinaryHelper . WriteValue ( writer , LinkEntry034 );
		BinaryHelper . WriteValue ( writer , LinkEntry035 );
		BinaryHelper . WriteValue ( writer , LinkEntry036 );
		BinaryHelper . WriteValue ( writer , LinkEntry037 );
		BinaryHelper . WriteValue ( writer , LinkEntry038 );
		BinaryHelper . WriteValue ( writer , LinkEntry039 );
		BinaryHelper . WriteValue ( writer , LinkEntry040 );
		BinaryHelper . WriteValue ( writer , LinkEntry041 );
		BinaryHelper . WriteValue ( writer , LinkEntry042 );
		BinaryHelper . WriteValue ( writer , LinkEntry043 );
		BinaryHelper . WriteValue ( writer , LinkEntry044 );
		BinaryHelper . WriteValue ( writer , LinkEntry045 );
		BinaryHelper . WriteValue ( writer , LinkEntry046 );
		BinaryHelper . WriteValue ( writer , LinkEntry047 );
		BinaryHelper . WriteValue ( writer , LinkEntry048 );
		BinaryHelper . WriteValue ( writer , LinkEntry049 );
		BinaryHelper . WriteValue ( writer , LinkEntry050 );
		BinaryHelper . WriteValue ( writer , LinkEntry051 );
		BinaryHelper . WriteValue ( writer , LinkEntry052 );
		BinaryHelper . WriteValue ( writer , LinkEntry053 );
		BinaryHelper . WriteValue ( writer , LinkEntry054 );
		BinaryHelper . WriteValue ( writer , LinkEntry055 );
		BinaryHelper . WriteValue ( writer , LinkEntry056 );
	}
	/// <summary>
	/// Reads a 152-byte raw block, the last section, present only when Version2 is at least 274. As
	/// with the other ReadBytes calls, the array comes back shorter if the stream ends first.
	/// </summary>
	private void ReadBlob ( System.IO.BinaryReader reader )
	{
		BlobData = reader . ReadBytes ( 152 );
	}
	private void WriteBlob ( System.IO.BinaryWriter writer )
	{
		// Writes BlobData whole with no length prefix. It must hold 152 bytes for the output to
		// match what ReadBlob consumes.
		writer . Write ( BlobData );
	}
	/// <summary>
	/// Fills the record from the stream in a fixed layout: header, a count word, trailer, a second
	/// count word, detail, a third count word, the table, then up to four optional sections chosen
	/// by Version2. Each optional test is a lower bound, and the bounds rise, so the sections are
	/// cumulative. Version2 = 260 reads Index and Offsets but not Links or Blob. 274 or above reads
	/// all four, and anything below 217 reads none.
	/// </summary>
	protected override void Deserialize ( System.IO.BinaryReader reader )
	{
		// The header has to come first, because the version tests below use the Version2 it has
		// just read.
		ReadHeader ( reader );
		// The three loose count words sit between the blocks, not inside them. They belong to this
		// method's sequence, and Serialize writes them at the same points.
		PrimaryCount = BinaryHelper . ReadWord ( reader );
		ReadTrailer ( reader );
		SecondaryCount = BinaryHelper . ReadWord ( reader );
		ReadDetail ( reader );
		// DetailCount is the last value before the table, so ReadTable starts directly after it.
		DetailCount = BinaryHelper . ReadWord ( reader );
		ReadTable ( reader );

		// Version2 is compared as a number, so a value between thresholds, such as 250, stops
		// after the index section.
		if ( Version2 >= 217 )
		{
			ReadIndex ( reader );
		}

		// This and the next two tests run independently but in rising order, so the sections land
		// in the stream in the order index, offsets, links, blob.
		if ( Version2 >= 257 )
		{
			ReadOffsets ( reader );
		}

		if ( Version2 >= 268 )
		{
			ReadLinks ( reader );
		}

		// The blob is the final section, and nothing is read after it. For Version2 >= 274 the
		// reader ends 152 bytes past the end of the links.
		if ( Version2 >= 274 )
		{
			ReadBlob ( reader );
		}
	}
	/// <summary>
	/// Writes the record in the same layout Deserialize reads, using the current Version2 to decide
	/// which optional sections to emit. If Version2 is changed after reading, the written sections
	/// follow the new value. Raising it writes whatever the newly included fields hold, and
	/// lowering it leaves sections out.
	/// </summary>
	protected override void Serialize ( System.IO.BinaryWriter writer )
	{
		// As in Deserialize, the header goes first, and the three count words are written between
		// the same blocks they were read between.
		WriteHeader ( writer );
		BinaryHelper . WriteValue ( writer , PrimaryCount );
		WriteTrailer ( writer );
		BinaryHelper . WriteValue ( writer , SecondaryCount );
		WriteDetail ( writer );
		BinaryHelper . WriteValue ( writer , DetailCount );
		WriteTable ( writer );

		// These four tests use the same thresholds and order as Deserialize. Changing one side
		// without the other makes records written here unreadable there.
		if ( Version2 >= 217 )
		{
			WriteIndex ( writer );
		}

		if ( Version2 >= 257 )
		{
			WriteOffsets ( writer );
		}

		if ( Version2 >= 268 )
		{
			WriteLinks ( writer );
		}

		// The blob is emitted last, matching its position as the final section read by
		// Deserialize.
		if ( Version2 >= 274 )
		{
			WriteBlob ( writer );
		}
	}
	/// <summary>
	/// Shifts stored positions that lie after a given point. For each of 44 table entries, delta is
	/// added when the entry is strictly greater than position, and entries equal to or below
	/// position stay as they are. For example, position 1000 with delta 16 turns an entry of 1200
	/// into 1216 and leaves 1000 and 800 unchanged. A negative delta moves later entries down
	/// instead.
	/// </summary>
	public void Advance ( long position , long delta )
	{
		// Each test compares one entry's own value with the fixed position argument and changes
		// only that entry, so the order of the 44 blocks has no effect on the result.
		if ( TableEntry027 > position )
		{
			// The entry is compared before it is changed, so one call moves it at most once, even
			// if delta carries it past position.
			TableEntry027 += delta;
		}
		if ( TableEntry101 > position )
		{
			TableEntry101 += delta;
		}
		if ( TableEntry039 > position )
		{
			TableEntry039 += delta;
		}
		if ( TableEntry097 > position )
		{
			TableEntry097 += delta;
		}
		if ( TableEntry037 > position )
		{
			TableEntry037 += delta;
		}
		if ( TableEntry035 > position )
		{
			TableEntry035 += delta;
		}
		if ( TableEntry119 > position )
		{
			TableEntry119 += delta;
		}
		if ( TableEntry041 > position )
		{
			TableEntry041 += delta;
		}
		if ( TableEntry033 > position )
		{
			TableEntry033 += delta;
		}
		if ( TableEntry115 > position )
		{
			TableEntry115 += delta;
		}
		// Only odd-numbered TableEntry fields appear in this method. The even-numbered table
		// entries, the header fields and the Index, Offsets and Links entries keep their values
		// when Advance runs.
		if ( TableEntry171 > position )
		{
			TableEntry171 += delta;
		}
		if ( TableEntry087 > position )
		{
			TableEntry087 += delta;
		}
		if ( TableEntry089 > position )
		{
			TableEntry089 += delta;
		}
		if ( TableEntry045 > position )
		{
			TableEntry045 += delta;
		}
		if ( TableEntry047 > position )
		{
			TableEntry047 += delta;
		}
		if ( TableEntry111 > position )
		{
			TableEntry111 += delta;
		}
		if ( TableEntry085 > position )
		{
			TableEntry085 += delta;
		}
		if ( TableEntry083 > position )
		{
			TableEntry083 += delta;
		}
		if ( TableEntry075 > position )
		{
			TableEntry075 += delta;
		}
		if ( TableEntry043 > position )
		{
			TableEntry043 += delta;
		}
		if ( TableEntry139 > position )
		{
			TableEntry139 += delta;
		}
		if ( TableEntry125 > position )
		{
			TableEntry125 += delta;
		}
		if ( TableEntry109 > position )
		{
			TableEntry109 += delta;
		}
		if ( TableEntry149 > position )
		{
			TableEntry149 += delta;
		}
		if ( TableEntry169 > position )
		{
			TableEntry169 += delta;
		}
		if ( TableEntry107 > position )
		{
			TableEntry107 += delta;
		}
		if ( TableEntry105 > position )
		{
			TableEntry105 += delta;
		}
		if ( TableEntry145 > position )
		{
			TableEntry145 += delta;
		}
		if ( TableEntry183 > position )
		{
			TableEntry183 += delta;
		}
		if ( TableEntry049 > position )
		{
			TableEntry049 += delta;
		}
		if ( TableEntry141 > position )
		{
			TableEntry141 += delta;
		}
		if ( TableEntry121 > position )
		{
			TableEntry121 += delta;
		}
		if ( TableEntry055 > position )
		{
			TableEntry055 += delta;
		}
		if ( TableEntry059 > position )
		{
			TableEntry059 += delta;
		}
		if ( TableEntry057 > position )
		{
			TableEntry057 += delta;
		}
		if ( TableEntry053 > position )
		{
			TableEntry053 += delta;
		}
		if ( TableEntry061 > position )
		{
			TableEntry061 += delta;
		}
		if ( TableEntry067 > position )
		{
			TableEntry067 += delta;
		}
		if ( TableEntry091 > position )
		{
			TableEntry091 += delta;
		}
		if ( TableEntry103 > position )
		{
			TableEntry103 += delta;
		}
		if ( TableEntry031 > position )
		{
			TableEntry031 += delta;
		}
		if ( TableEntry063 > position )
		{
			TableEntry063 += delta;
		}
		if ( TableEntry065 > position )
		{
			TableEntry065 += delta;
		}
		if ( TableEntry051 > position )
		{
			// TableEntry051 is the last of the 44 adjusted entries. Any table entry not listed in
			// this method keeps its value when Advance runs, whatever it holds.
			TableEntry051 += delta;
		}
	}
	/// <summary>
	/// The constructor body does no work of its own.
	/// </summary>
	public SpriteRecord ( )
	{
	}
}
