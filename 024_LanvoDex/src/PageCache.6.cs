/*
 * Reads and writes one page record as a fixed run of sections, and can shift stored positions
 * after bytes are inserted or removed. ReadBody and WriteBody take the same steps in the same
 * order: the header via SerializeBase, three count values each followed by a section, the first
 * table, then up to four more tables chosen by thresholds on headerFieldB. Each Serialize method
 * is a reader/writer pair whose field order must stay identical, because no marker or length is
 * read between fields. headerFieldB comes from the header, so every later gate depends on it, and
 * on write its current value decides the layout. IsFlagged moves selected first-table fields that
 * lie past an offset, and HasInheritFlag exposes one bit of flagsWord.
 */
using System.IO;

internal partial class PageCache : RecordBase {

	/// <summary>
	/// Exposes bit 9 of flagsWord (512, hex 0x200) as a bool. The other bits in flagsWord are left
	/// as they are, so code elsewhere can keep its own flags in the same word.
	/// </summary>
	public bool HasInheritFlag {
		get {
			// The mask isolates bit 9 and compares it with itself, so any other bits set do not
			// matter. Example: flagsWord 0x0203 gives 0x0203 & 0x0200 = 0x0200, which is 512, so
			// true; 0x0003 gives 0, so false.
			return (flagsWord & 512) == 512;
		}
		set {
			// Setting true ORs in 512, which is idempotent: 0x0001 becomes 0x0201, and setting
			// true again leaves 0x0201. Setting false ANDs with 0xFDFF, which keeps every bit of
			// the low sixteen except bit 9: 0x0201 becomes 0x0001.
			if( value )
				flagsWord |= 512;
			else
				flagsWord &= 0xFDFF;
		}
	}
	/// <summary>
	/// Reads the record header: seven values through BinaryHelper.fim, one 4-byte int, two single
	/// bytes and a 12-byte block, in that order. The writer overload below must emit the same
	/// fields in the same order, or every later section reads from the wrong position. This runs
	/// first in ReadBody because it fills headerFieldB, which the later table gates test.
	/// </summary>
	void SerializeBase( System.IO.BinaryReader r ) {
		headerFieldA = BinaryHelper.fim( r );
		// headerFieldB is the value ReadBody and WriteBody compare with 217, 257, 268 and 274 to
		// decide which optional tables follow. It is set here, before any gate is checked.
		headerFieldB = BinaryHelper.fim( r );
		iMediaBox2 = BinaryHelper.fim( r );
		iMediaBox3 = BinaryHelper.fim( r );
		iCropBox0 = BinaryHelper.fim( r );
		// flagsWord is the word HasInheritFlag reads and changes. A change made through that
		// property reaches the stream only when WriteBody writes this field back.
		flagsWord = BinaryHelper.fim( r );
		iRotate = BinaryHelper.fim( r );
		// recordCount is read directly with ReadInt32, not through BinaryHelper, so it is always
		// four bytes in little-endian order, as BinaryReader defines. A stream that ends here
		// throws EndOfStreamException.
		recordCount = r.ReadInt32();
		// recordKind and recordVersion take one byte each from ReadByte. They sit between
		// recordCount and the reserved block, so their width fixes where reservedBytes starts.
		recordKind = r.ReadByte();
		recordVersion = r.ReadByte();
		// ReadBytes returns fewer than 12 bytes if the stream ends first, and does not throw. The
		// short array is stored as it is, and the next read in ReadBody is then the one that
		// fails.
		reservedBytes = r.ReadBytes( 12 );
	}
	/// <summary>
	/// Mirror of the header reader. It writes the same fields in the same order, so a record read
	/// and then written unchanged keeps its header layout.
	/// </summary>
	void SerializeBase( System.IO.BinaryWriter w ) {
		// fik writes the values that fim read. Keeping each field at the same position in both
		// overloads is what makes the round trip line up.
		BinaryHelper.fik( w, headerFieldA );
		BinaryHelper.fik( w, headerFieldB );
		BinaryHelper.fik( w, iMediaBox2 );
		BinaryHelper.fik( w, iMediaBox3 );
		BinaryHelper.fik( w, iCropBox0 );
		BinaryHelper.fik( w, flagsWord );
		BinaryHelper.fik( w, iRotate );
		// The Write overload is chosen by the declared type of recordCount. It must produce the
		// four bytes that ReadInt32 consumed, or the later sections are misaligned.
		w.Write( recordCount );
		// These two writes must each emit a single byte to match the two ReadByte calls in the
		// reader. That holds as long as the fields stay declared as byte.
		w.Write( recordKind );
		w.Write( recordVersion );
		// BinaryWriter.Write(byte[]) writes the whole array, whatever its length, and throws
		// ArgumentNullException if reservedBytes is null. An array read short at end of stream is
		// therefore written back short.
		w.Write( reservedBytes );
	}
	/// <summary>
	/// Reads a 26-byte raw block and then one helper value. It sits between iCountWords and
	/// iCountLongs in ReadBody. Its size is fixed here and is not taken from iCountWords.
	/// </summary>
	void SerializeShorts( System.IO.BinaryReader r ) {
		// Like every ReadBytes call here, this yields a shorter array at end of stream instead of
		// throwing.
		payloadBytes = r.ReadBytes( 26 );
		// payloadTail closes this section. BinaryHelper.fim reads it the same way as the header
		// fields.
		payloadTail = BinaryHelper.fim( r );
	}
	/// <summary>
	/// Writes the payload array and its tail in the order the reader consumed them.
	/// </summary>
	void SerializeShorts( System.IO.BinaryWriter w ) {
		// The byte count written is the array's length, so a payloadBytes of any length other than
		// 26 moves every following field.
		w.Write( payloadBytes );
		BinaryHelper.fik( w, payloadTail );
	}
	/// <summary>
	/// Reads one value through fil, an 8-byte raw run, eight 4-byte ints (32 bytes in all) and a
	/// 44-byte raw run. The ints use BinaryReader's fixed little-endian encoding, not BinaryHelper.
	/// </summary>
	void SerializeLongs( System.IO.BinaryReader r ) {
		// iStructParents uses fil, the same helper the tables use, and not fim as the header does.
		// The writer pairs it with fik at the same position.
		iStructParents = BinaryHelper.fil( r );
		// iRotationZalnenor and iWatermarkImageNToResources are raw byte runs of 8 and 44 bytes. Their
		// lengths are not checked on write.
		iRotationZalnenor = r.ReadBytes( 8 );
		// The eight ReadInt32 calls must stay in this order, because WriteBody writes the same
		// fields back in the same sequence and nothing else identifies them in the stream.
		iSepList = r.ReadInt32();
		iSeparationMeasurements = r.ReadInt32();
		iWatermarkNPagesGraphicsState = r.ReadInt32();
		iWatermarkNPagesResources = r.ReadInt32();
		iWatermarkRedactMarkupGraphicsState = r.ReadInt32();
		iWatermarkRedactGOCAGraphicsState = r.ReadInt32();
		iWatermarkImageGraphicsState = r.ReadInt32();
		iWatermarkImageResources = r.ReadInt32();
		// This 44-byte run ends the section, and ReadBody reads iCountPairs straight after it.
		iWatermarkImageNToResources = r.ReadBytes( 44 );
	}
	/// <summary>
	/// Writes the fields in the reader's order: the fik value, the 8-byte array, the eight ints,
	/// then the 44-byte array.
	/// </summary>
	void SerializeLongs( System.IO.BinaryWriter w ) {
		BinaryHelper.fik( w, iStructParents );
		w.Write( iRotationZalnenor );
		// Each int field goes through the Write overload for its declared type. Changing a field
		// from int to another numeric type would change its width on write only, because the
		// reader still calls ReadInt32.
		w.Write( iSepList );
		w.Write( iSeparationMeasurements );
		w.Write( iWatermarkNPagesGraphicsState );
		w.Write( iWatermarkNPagesResources );
		w.Write( iWatermarkRedactMarkupGraphicsState );
		w.Write( iWatermarkRedactGOCAGraphicsState );
		w.Write( iWatermarkImageGraphicsState );
		w.Write( iWatermarkImageResources );
		// As with the other arrays, the full length of iWatermarkImageNToResources is written and
		// null throws ArgumentNullException.
		w.Write( iWatermarkImageNToResources );
	}
	/// <summary>
	/// Reads the first table: fields iDashPattern0 through iDashPattern185, 186 values, each
	/// through fil. ReadBody reads this table for every record, whatever headerFieldB holds. Some
	/// of its even-numbered fields are the positions IsFlagged shifts.
	/// </summary>
	void SerializeTable1( System.IO.BinaryReader r ) {
		// The numbering of the fields is their order in the stream. A new field must go at the
		// end, in both this method and its writer, or every later value shifts.
		iDashPattern0 = BinaryHelper.fil( r );
		iDashPattern1 = BinaryHelper.fil( r );
		iDashPattern2 = BinaryHelper.fil( r );
		iDashPattern3 = BinaryHelper.fil( r );
		iDashPattern4 = BinaryHelper.fil( r );
		iDashPattern5 = BinaryHelper.fil( r );
		iDashPattern6 = BinaryHelper.fil( r );
		iDashPattern7 = BinaryHelper.fil( r );
		iDashPattern8 = BinaryHelper.fil( r );
		iDashPattern9 = BinaryHelper.fil( r );
		iDashPattern10 = BinaryHelper.fil( r );
		iDashPattern11 = BinaryHelper.fil( r );
		iDashPattern12 = BinaryHelper.fil( r );
		iDashPattern13 = BinaryHelper.fil( r );
		iDashPattern14 = BinaryHelper.fil( r );
		iDashPattern15 = BinaryHelper.fil( r );
		iDashPattern16 = BinaryHelper.fil( r );
		iDashPattern17 = BinaryHelper.fil( r );
		iDashPattern18 = BinaryHelper.fil( r );
		iDashPattern19 = BinaryHelper.fil( r );
		iDashPattern20 = BinaryHelper.fil( r );
		iDashPattern21 = BinaryHelper.fil( r );
		iDashPattern22 = BinaryHelper.fil( r );
		iDashPattern23 = BinaryHelper.fil( r );
		iDashPattern24 = BinaryHelper.fil( r );
		iDashPattern25 = BinaryHelper.fil( r );
		// iDashPattern26 is the lowest-numbered field that IsFlagged adjusts. Fields 0 through 25
		// are never shifted.
		iDashPattern26 = BinaryHelper.fil( r );
		iDashPattern27 = BinaryHelper.fil( r );
		// iDashPattern28 is even but is not among the fields IsFlagged adjusts, so not every even
		// field in the shifted range moves.
		iDashPattern28 = BinaryHelper.fil( r );
		iDashPattern29 = BinaryHelper.fil( r );
		iDashPattern30 = BinaryHelper.fil( r );
		iDashPattern31 = BinaryHelper.fil( r );
		iDashPattern32 = BinaryHelper.fil( r );
		iDashPattern33 = BinaryHelper.fil( r );
		iDashPattern34 = BinaryHelper.fil( r );
		iDashPattern35 = BinaryHelper.fil( r );
		iDashPattern36 = BinaryHelper.fil( r );
		iDashPattern37 = BinaryHelper.fil( r );
		iDashPattern38 = BinaryHelper.fil( r );
		iDashPattern39 = BinaryHelper.fil( r );
		iDashPattern40 = BinaryHelper.fil( r );
		iDashPattern41 = BinaryHelper.fil( r );
		iDashPattern42 = BinaryHelper.fil( r );
		iDashPattern43 = BinaryHelper.fil( r );
		iDashPattern44 = BinaryHelper.fil( r );
		iDashPattern45 = BinaryHelper.fil( r );
		iDashPattern46 = BinaryHelper.fil( r );
		iDashPattern47 = BinaryHelper.fil( r );
		iDashPattern48 = BinaryHelper.fil( r );
		iDashPattern49 = BinaryHelper.fil( r );
		iDashPattern50 = BinaryHelper.fil( r );
		iDashPattern51 = BinaryHelper.fil( r );
		iDashPattern52 = BinaryHelper.fil( r );
		iDashPattern53 = BinaryHelper.fil( r );
		iDashPattern54 = BinaryHelper.fil( r );
		iDashPattern55 = BinaryHelper.fil( r );
		iDashPattern56 = BinaryHelper.fil( r );
		iDashPattern57 = BinaryHelper.fil( r );
		iDashPattern58 = BinaryHelper.fil( r );
		iDashPattern59 = BinaryHelper.fil( r );
		iDashPattern60 = BinaryHelper.fil( r );
		iDashPattern61 = BinaryHelper.fil( r );
		iDashPattern62 = BinaryHelper.fil( r );
		iDashPattern63 = BinaryHelper.fil( r );
		iDashPattern64 = BinaryHelper.fil( r );
		iDashPattern65 = BinaryHelper.fil( r );
		iDashPattern66 = BinaryHelper.fil( r );
		iDashPattern67 = BinaryHelper.fil( r );
		iDashPattern68 = BinaryHelper.fil( r );
		iDashPattern69 = BinaryHelper.fil( r );
		iDashPattern70 = BinaryHelper.fil( r );
		iDashPattern71 = BinaryHelper.fil( r );
		iDashPattern72 = BinaryHelper.fil( r );
		iDashPattern73 = BinaryHelper.fil( r );
		iDashPattern74 = BinaryHelper.fil( r );
		iDashPattern75 = BinaryHelper.fil( r );
		iDashPattern76 = BinaryHelper.fil( r );
		iDashPattern77 = BinaryHelper.fil( r );
		iDashPattern78 = BinaryHelper.fil( r );
		iDashPattern79 = BinaryHelper.fil( r );
		iDashPattern80 = BinaryHelper.fil( r );
		iDashPattern81 = BinaryHelper.fil( r );
		iDashPattern82 = BinaryHelper.fil( r );
		iDashPattern83 = BinaryHelper.fil( r );
		iDashPattern84 = BinaryHelper.fil( r );
		iDashPattern85 = BinaryHelper.fil( r );
		iDashPattern86 = BinaryHelper.fil( r );
		iDashPattern87 = BinaryHelper.fil( r );
		iDashPattern88 = BinaryHelper.fil( r );
		iDashPattern89 = BinaryHelper.fil( r );
		iDashPattern90 = BinaryHelper.fil( r );
		iDashPattern91 = BinaryHelper.fil( r );
		iDashPattern92 = BinaryHelper.fil( r );
		iDashPattern93 = BinaryHelper.fil( r );
		iDashPattern94 = BinaryHelper.fil( r );
		iDashPattern95 = BinaryHelper.fil( r );
		iDashPattern96 = BinaryHelper.fil( r );
		iDashPattern97 = BinaryHelper.fil( r );
		iDashPattern98 = BinaryHelper.fil( r );
		iDashPattern99 = BinaryHelper.fil( r );
		iDashPattern100 = BinaryHelper.fil( r );
		iDashPattern101 = BinaryHelper.fil( r );
		iDashPattern102 = BinaryHelper.fil( r );
		iDashPattern103 = BinaryHelper.fil( r );
		iDashPattern104 = BinaryHelper.fil( r );
		iDashPattern105 = BinaryHelper.fil( r );
		iDashPattern106 = BinaryHelper.fil( r );
		iDashPattern107 = BinaryHelper.fil( r );
		iDashPattern108 = BinaryHelper.fil( r );
		iDashPattern109 = BinaryHelper.fil( r );
		iDashPattern110 = BinaryHelper.fil( r );
		iDashPattern111 = BinaryHelper.fil( r );
		iDashPattern112 = BinaryHelper.fil( r );
		iDashPattern113 = BinaryHelper.fil( r );
		iDashPattern114 = BinaryHelper.fil( r );
		iDashPattern115 = BinaryHelper.fil( r );
		iDashPattern116 = BinaryHelper.fil( r );
		iDashPattern117 = BinaryHelper.fil( r );
		iDashPattern118 = BinaryHelper.fil( r );
		iDashPattern119 = BinaryHelper.fil( r );
		iDashPattern120 = BinaryHelper.fil( r );
		iDashPattern121 = BinaryHelper.fil( r );
		iDashPattern122 = BinaryHelper.fil( r );
		iDashPattern123 = BinaryHelper.fil( r );
		iDashPattern124 = BinaryHelper.fil( r );
		iDashPattern125 = BinaryHelper.fil( r );
		iDashPattern126 = BinaryHelper.fil( r );
		iDashPattern127 = BinaryHelper.fil( r );
		iDashPattern128 = BinaryHelper.fil( r );
		iDashPattern129 = BinaryHelper.fil( r );
		iDashPattern130 = BinaryHelper.fil( r );
		iDashPattern131 = BinaryHelper.fil( r );
		iDashPattern132 = BinaryHelper.fil( r );
		iDashPattern133 = BinaryHelper.fil( r );
		iDashPattern134 = BinaryHelper.fil( r );
		iDashPattern135 = BinaryHelper.fil( r );
		iDashPattern136 = BinaryHelper.fil( r );
		iDashPattern137 = BinaryHelper.fil( r );
		iDashPattern138 = BinaryHelper.fil( r );
		iDashPattern139 = BinaryHelper.fil( r );
		iDashPattern140 = BinaryHelper.fil( r );
		iDashPattern141 = BinaryHelper.fil( r );
		iDashPattern142 = BinaryHelper.fil( r );
		iDashPattern143 = BinaryHelper.fil( r );
		iDashPattern144 = BinaryHelper.fil( r );
		iDashPattern145 = BinaryHelper.fil( r );
		iDashPattern146 = BinaryHelper.fil( r );
		iDashPattern147 = BinaryHelper.fil( r );
		iDashPattern148 = BinaryHelper.fil( r );
		iDashPattern149 = BinaryHelper.fil( r );
		iDashPattern150 = BinaryHelper.fil( r );
		iDashPattern151 = BinaryHelper.fil( r );
		iDashPattern152 = BinaryHelper.fil( r );
		iDashPattern153 = BinaryHelper.fil( r );
		iDashPattern154 = BinaryHelper.fil( r );
		iDashPattern155 = BinaryHelper.fil( r );
		iDashPattern156 = BinaryHelper.fil( r );
		iDashPattern157 = BinaryHelper.fil( r );
		iDashPattern158 = BinaryHelper.fil( r );
		iDashPattern159 = BinaryHelper.fil( r );
		iDashPattern160 = BinaryHelper.fil( r );
		iDashPattern161 = BinaryHelper.fil( r );
		iDashPattern162 = BinaryHelper.fil( r );
		iDashPattern163 = BinaryHelper.fil( r );
		iDashPattern164 = BinaryHelper.fil( r );
		iDashPattern165 = BinaryHelper.fil( r );
		iDashPattern166 = BinaryHelper.fil( r );
		iDashPattern167 = BinaryHelper.fil( r );
		iDashPattern168 = BinaryHelper.fil( r );
		iDashPattern169 = BinaryHelper.fil( r );
		iDashPattern170 = BinaryHelper.fil( r );
		iDashPattern171 = BinaryHelper.fil( r );
		iDashPattern172 = BinaryHelper.fil( r );
		iDashPattern173 = BinaryHelper.fil( r );
		iDashPattern174 = BinaryHelper.fil( r );
		iDashPattern175 = BinaryHelper.fil( r );
		iDashPattern176 = BinaryHelper.fil( r );
		iDashPattern177 = BinaryHelper.fil( r );
		iDashPattern178 = BinaryHelper.fil( r );
		iDashPattern179 = BinaryHelper.fil( r );
		iDashPattern180 = BinaryHelper.fil( r );
		iDashPattern181 = BinaryHelper.fil( r );
		iDashPattern182 = BinaryHelper.fil( r );
		iDashPattern183 = BinaryHelper.fil( r );
		iDashPattern184 = BinaryHelper.fil( r );
		// iDashPattern185 is the last entry. After it, ReadBody either stops or moves to the
		// optional tables, depending on headerFieldB.
		iDashPattern185 = BinaryHelper.fil( r );
	}
	/// <summary>
	/// Writes all 186 first-table fields through fik in index order, matching the reader exactly.
	/// </summary>
	void SerializeTable1( System.IO.BinaryWriter w ) {
		// Values changed by IsFlagged reach the stream here, because this writer emits whatever
		// the fields hold when WriteBody runs.
		BinaryHelper.fik( w, iDashPattern0 );
		BinaryHelper.fik( w, iDashPattern1 );
		BinaryHelper.fik( w, iDashPattern2 );
		BinaryHelper.fik( w, iDashPattern3 );
		BinaryHelper.fik( w, iDashPattern4 );
		BinaryHelper.fik( w, iDashPattern5 );
		BinaryHelper.fik( w, iDashPattern6 );
		BinaryHelper.fik( w, iDashPattern7 );
		BinaryHelper.fik( w, iDashPattern8 );
		BinaryHelper.fik( w, iDashPattern9 );
		BinaryHelper.fik( w, iDashPattern10 );
		BinaryHelper.fik( w, iDashPattern11 );
		BinaryHelper.fik( w, iDashPattern12 );
		BinaryHelper.fik( w, iDashPattern13 );
		BinaryHelper.fik( w, iDashPattern14 );
		BinaryHelper.fik( w, iDashPattern15 );
		BinaryHelper.fik( w, iDashPattern16 );
		BinaryHelper.fik( w, iDashPattern17 );
		BinaryHelper.fik( w, iDashPattern18 );
		BinaryHelper.fik( w, iDashPattern19 );
		BinaryHelper.fik( w, iDashPattern20 );
		BinaryHelper.fik( w, iDashPattern21 );
		BinaryHelper.fik( w, iDashPattern22 );
		BinaryHelper.fik( w, iDashPattern23 );
		BinaryHelper.fik( w, iDashPattern24 );
		BinaryHelper.fik( w, iDashPattern25 );
		BinaryHelper.fik( w, iDashPattern26 );
		BinaryHelper.fik( w, iDashPattern27 );
		BinaryHelper.fik( w, iDashPattern28 );
		BinaryHelper.fik( w, iDashPattern29 );
		BinaryHelper.fik( w, iDashPattern30 );
		BinaryHelper.fik( w, iDashPattern31 );
		BinaryHelper.fik( w, iDashPattern32 );
		BinaryHelper.fik( w, iDashPattern33 );
		BinaryHelper.fik( w, iDashPattern34 );
		BinaryHelper.fik( w, iDashPattern35 );
		BinaryHelper.fik( w, iDashPattern36 );
		BinaryHelper.fik( w, iDashPattern37 );
		BinaryHelper.fik( w, iDashPattern38 );
		BinaryHelper.fik( w, iDashPattern39 );
		BinaryHelper.fik( w, iDashPattern40 );
		BinaryHelper.fik( w, iDashPattern41 );
		BinaryHelper.fik( w, iDashPattern42 );
		BinaryHelper.fik( w, iDashPattern43 );
		BinaryHelper.fik( w, iDashPattern44 );
		BinaryHelper.fik( w, iDashPattern45 );
		BinaryHelper.fik( w, iDashPattern46 );
		BinaryHelper.fik( w, iDashPattern47 );
		BinaryHelper.fik( w, iDashPattern48 );
		BinaryHelper.fik( w, iDashPattern49 );
		BinaryHelper.fik( w, iDashPattern50 );
		BinaryHelper.fik( w, iDashPattern51 );
		BinaryHelper.fik( w, iDashPattern52 );
		BinaryHelper.fik( w, iDashPattern53 );
		BinaryHelper.fik( w, iDashPattern54 );
		BinaryHelper.fik( w, iDashPattern55 );
		BinaryHelper.fik( w, iDashPattern56 );
		BinaryHelper.fik( w, iDashPattern57 );
		BinaryHelper.fik( w, iDashPattern58 );
		BinaryHelper.fik( w, iDashPattern59 );
		BinaryHelper.fik( w, iDashPattern60 );
		BinaryHelper.fik( w, iDashPattern61 );
		BinaryHelper.fik( w, iDashPattern62 );
		BinaryHelper.fik( w, iDashPattern63 );
		BinaryHelper.fik( w, iDashPattern64 );
		BinaryHelper.fik( w, iDashPattern65 );
		BinaryHelper.fik( w, iDashPattern66 );
		BinaryHelper.fik( w, iDashPattern67 );
		BinaryHelper.fik( w, iDashPattern68 );
		BinaryHelper.fik( w, iDashPattern69 );
		BinaryHelper.fik( w, iDashPattern70 );
		BinaryHelper.fik( w, iDashPattern71 );
		BinaryHelper.fik( w, iDashPattern72 );
		BinaryHelper.fik( w, iDashPattern73 );
		BinaryHelper.fik( w, iDashPattern74 );
		BinaryHelper.fik( w, iDashPattern75 );
		BinaryHelper.fik( w, iDashPattern76 );
		BinaryHelper.fik( w, iDashPattern77 );
		BinaryHelper.fik( w, iDashPattern78 );
		BinaryHelper.fik( w, iDashPattern79 );
		BinaryHelper.fik( w, iDashPattern80 );
		BinaryHelper.fik( w, iDashPattern81 );
		BinaryHelper.fik( w, iDashPattern82 );
		BinaryHelper.fik( w, iDashPattern83 );
		BinaryHelper.fik( w, iDashPattern84 );
		BinaryHelper.fik( w, iDashPattern85 );
		BinaryHelper.fik( w, iDashPattern86 );
		BinaryHelper.fik( w, iDashPattern87 );
		BinaryHelper.fik( w, iDashPattern88 );
		BinaryHelper.fik( w, iDashPattern89 );
		BinaryHelper.fik( w, iDashPattern90 );
		BinaryHelper.fik( w, iDashPattern91 );
		BinaryHelper.fik( w, iDashPattern92 );
		BinaryHelper.fik( w, iDashPattern93 );
		BinaryHelper.fik( w, iDashPattern94 );
		BinaryHelper.fik( w, iDashPattern95 );
		BinaryHelper.fik( w, iDashPattern96 );
		BinaryHelper.fik( w, iDashPattern97 );
		BinaryHelper.fik( w, iDashPattern98 );
		BinaryHelper.fik( w, iDashPattern99 );
		BinaryHelper.fik( w, iDashPattern100 );
		BinaryHelper.fik( w, iDashPattern101 );
		BinaryHelper.fik( w, iDashPattern102 );
		BinaryHelper.fik( w, iDashPattern103 );
		BinaryHelper.fik( w, iDashPattern104 );
		BinaryHelper.fik( w, iDashPattern105 );
		BinaryHelper.fik( w, iDashPattern106 );
		BinaryHelper.fik( w, iDashPattern107 );
		BinaryHelper.fik( w, iDashPattern108 );
		BinaryHelper.fik( w, iDashPattern109 );
		BinaryHelper.fik( w, iDashPattern110 );
		BinaryHelper.fik( w, iDashPattern111 );
		BinaryHelper.fik( w, iDashPattern112 );
		BinaryHelper.fik( w, iDashPattern113 );
		BinaryHelper.fik( w, iDashPattern114 );
		BinaryHelper.fik( w, iDashPattern115 );
		BinaryHelper.fik( w, iDashPattern116 );
		BinaryHelper.fik( w, iDashPattern117 );
		BinaryHelper.fik( w, iDashPattern118 );
		BinaryHelper.fik( w, iDashPattern119 );
		BinaryHelper.fik( w, iDashPattern120 );
		BinaryHelper.fik( w, iDashPattern121 );
		BinaryHelper.fik( w, iDashPattern122 );
		BinaryHelper.fik( w, iDashPattern123 );
		BinaryHelper.fik( w, iDashPattern124 );
		BinaryHelper.fik( w, iDashPattern125 );
		BinaryHelper.fik( w, iDashPattern126 );
		BinaryHelper.fik( w, iDashPattern127 );
		BinaryHelper.fik( w, iDashPattern128 );
		BinaryHelper.fik( w, iDashPattern129 );
		BinaryHelper.fik( w, iDashPattern130 );
		BinaryHelper.fik( w, iDashPattern131 );
		BinaryHelper.fik( w, iDashPattern132 );
		BinaryHelper.fik( w, iDashPattern133 );
		BinaryHelper.fik( w, iDashPattern134 );
		BinaryHelper.fik( w, iDashPattern135 );
		BinaryHelper.fik( w, iDashPattern136 );
		BinaryHelper.fik( w, iDashPattern137 );
		BinaryHelper.fik( w, iDashPattern138 );
		BinaryHelper.fik( w, iDashPattern139 );
		BinaryHelper.fik( w, iDashPattern140 );
		BinaryHelper.fik( w, iDashPattern141 );
		BinaryHelper.fik( w, iDashPattern142 );
		BinaryHelper.fik( w, iDashPattern143 );
		BinaryHelper.fik( w, iDashPattern144 );
		BinaryHelper.fik( w, iDashPattern145 );
		BinaryHelper.fik( w, iDashPattern146 );
		BinaryHelper.fik( w, iDashPattern147 );
		BinaryHelper.fik( w, iDashPattern148 );
		BinaryHelper.fik( w, iDashPattern149 );
		BinaryHelper.fik( w, iDashPattern150 );
		BinaryHelper.fik( w, iDashPattern151 );
		BinaryHelper.fik( w, iDashPattern152 );
		BinaryHelper.fik( w, iDashPattern153 );
		BinaryHelper.fik( w, iDashPattern154 );
		BinaryHelper.fik( w, iDashPattern155 );
		BinaryHelper.fik( w, iDashPattern156 );
		BinaryHelper.fik( w, iDashPattern157 );
		BinaryHelper.fik( w, iDashPattern158 );
		BinaryHelper.fik( w, iDashPattern159 );
		BinaryHelper.fik( w, iDashPattern160 );
		BinaryHelper.fik( w, iDashPattern161 );
		BinaryHelper.fik( w, iDashPattern162 );
		BinaryHelper.fik( w, iDashPattern163 );
		BinaryHelper.fik( w, iDashPattern164 );
		BinaryHelper.fik( w, iDashPattern165 );
		BinaryHelper.fik( w, iDashPattern166 );
		BinaryHelper.fik( w, iDashPattern167 );
		BinaryHelper.fik( w, iDashPattern168 );
		BinaryHelper.fik( w, iDashPattern169 );
		BinaryHelper.fik( w, iDashPattern170 );
		BinaryHelper.fik( w, iDashPattern171 );
		BinaryHelper.fik( w, iDashPattern172 );
		BinaryHelper.fik( w, iDashPattern173 );
		BinaryHelper.fik( w, iDashPattern174 );
		BinaryHelper.fik( w, iDashPattern175 );
		BinaryHelper.fik( w, iDashPattern176 );
		BinaryHelper.fik( w, iDashPattern177 );
		BinaryHelper.fik( w, iDashPattern178 );
		BinaryHelper.fik( w, iDashPattern179 );
		BinaryHelper.fik( w, iDashPattern180 );
		BinaryHelper.fik( w, iDashPattern181 );
		BinaryHelper.fik( w, iDashPattern182 );
		BinaryHelper.fik( w, iDashPattern183 );
		BinaryHelper.fik( w, iDashPattern184 );
		// The last write of the first table. WriteBody then checks headerFieldB to decide on the
		// optional tables.
		BinaryHelper.fik( w, iDashPattern185 );
	}
	/// <summary>
	/// Reads 30 values, indices 0 through 29, through fil. ReadBody calls this only when
	/// headerFieldB is at least 217.
	/// </summary>
	void SerializeTable2( System.IO.BinaryReader r ) {
		// When this table is not read, these fields keep whatever values they held before ReadBody
		// ran.
		iWatermarkImageNToRotationZalnenor0 = BinaryHelper.fil( r );
		iWatermarkImageNToRotationZalnenor1 = BinaryHelper.fil( r );
		iWatermarkImageNToRotationZalnenor2 = BinaryHelper.fil( r );
		iWatermarkImageNToRotationZalnenor3 = BinaryHelper.fil( r );
		iWatermarkImageNToRotationZalnenor4 = BinaryHelper.fil( r );
		iWatermarkImageNToRotationZalnenor5 = BinaryHelper.fil( r );
		iWatermarkImageNToRotationZalnenor6 = BinaryHelper.fil( r );
		iWatermarkImageNToRotationZalnenor7 = BinaryHelper.fil( r );
		iWatermarkImageNToRotationZalnenor8 = BinaryHelper.fil( r );
		iWatermarkImageNToRotationZalnenor9 = BinaryHelper.fil( r );
		iWatermarkImageNToRotationZalnenor10 = BinaryHelper.fil( r );
		iWatermarkImageNToRotationZalnenor11 = BinaryHelper.fil( r );
		iWatermarkImageNToRotationZalnenor12 = BinaryHelper.fil( r );
		iWatermarkImageNToRotationZalnenor13 = BinaryHelper.fil( r );
		iWatermarkImageNToRotationZalnenor14 = BinaryHelper.fil( r );
		iWatermarkImageNToRotationZalnenor15 = BinaryHelper.fil( r );
		iWatermarkImageNToRotationZalnenor16 = BinaryHelper.fil( r );
		iWatermarkImageNToRotationZalnenor17 = BinaryHelper.fil( r );
		iWatermarkImageNToRotationZalnenor18 = BinaryHelper.fil( r );
		iWatermarkImageNToRotationZalnenor19 = BinaryHelper.fil( r );
		iWatermarkImageNToRotationZalnenor20 = BinaryHelper.fil( r );
		iWatermarkImageNToRotationZalnenor21 = BinaryHelper.fil( r );
		iWatermarkImageNToRotationZalnenor22 = BinaryHelper.fil( r );
		iWatermarkImageNToRotationZalnenor23 = BinaryHelper.fil( r );
		iWatermarkImageNToRotationZalnenor24 = BinaryHelper.fil( r );
		iWatermarkImageNToRotationZalnenor25 = BinaryHelper.fil( r );
		iWatermarkImageNToRotationZalnenor26 = BinaryHelper.fil( r );
		iWatermarkImageNToRotationZalnenor27 = BinaryHelper.fil( r );
		iWatermarkImageNToRotationZalnenor28 = BinaryHelper.fil( r );
		// Index 29 ends this table. The next gate, at 257, decides whether SerializeTable3
		// follows.
		iWatermarkImageNToRotationZalnenor29 = BinaryHelper.fil( r );
	}
	/// <summary>
	/// Writes the 30 values in reader order. WriteBody calls it under the same threshold of 217.
	/// </summary>
	void SerializeTable2( System.IO.BinaryWriter w ) {
		BinaryHelper.fik( w, iWatermarkImageNToRotationZalnenor0 );
		BinaryHelper.fik( w, iWatermarkImageNToRotationZalnenor1 );
		BinaryHelper.fik( w, iWatermarkImageNToRotationZalnenor2 );
		BinaryHelper.fik( w, iWatermarkImageNToRotationZalnenor3 );
		BinaryHelper.fik( w, iWatermarkImageNToRotationZalnenor4 );
		BinaryHelper.fik( w, iWatermarkImageNToRotationZalnenor5 );
		BinaryHelper.fik( w, iWatermarkImageNToRotationZalnenor6 );
		BinaryHelper.fik( w, iWatermarkImageNToRotationZalnenor7 );
		BinaryHelper.fik( w, iWatermarkImageNToRotationZalnenor8 );
		BinaryHelper.fik( w, iWatermarkImageNToRotationZalnenor9 );
		BinaryHelper.fik( w, iWatermarkImageNToRotationZalnenor10 );
		BinaryHelper.fik( w, iWatermarkImageNToRotationZalnenor11 );
		BinaryHelper.fik( w, iWatermarkImageNToRotationZalnenor12 );
		BinaryHelper.fik( w, iWatermarkImageNToRotationZalnenor13 );
		BinaryHelper.fik( w, iWatermarkImageNToRotationZalnenor14 );
		BinaryHelper.fik( w, iWatermarkImageNToRotationZalnenor15 );
		BinaryHelper.fik( w, iWatermarkImageNToRotationZalnenor16 );
		BinaryHelper.fik( w, iWatermarkImageNToRotationZalnenor17 );
		BinaryHelper.fik( w, iWatermarkImageNToRotationZalnenor18 );
		BinaryHelper.fik( w, iWatermarkImageNToRotationZalnenor19 );
		BinaryHelper.fik( w, iWatermarkImageNToRotationZalnenor20 );
		BinaryHelper.fik( w, iWatermarkImageNToRotationZalnenor21 );
		BinaryHelper.fik( w, iWatermarkImageNToRotationZalnenor22 );
		BinaryHelper.fik( w, iWatermarkImageNToRotationZalnenor23 );
		BinaryHelper.fik( w, iWatermarkImageNToRotationZalnenor24 );
		BinaryHelper.fik( w, iWatermarkImageNToRotationZalnenor25 );
		BinaryHelper.fik( w, iWatermarkImageNToRotationZalnenor26 );
		BinaryHelper.fik( w, iWatermarkImageNToRotationZalnenor27 );
		BinaryHelper.fik( w, iWatermarkImageNToRotationZalnenor28 );
		BinaryHelper.fik( w, iWatermarkImageNToRotationZalnenor29 );
	}
	/// <summary>
	/// Reads indices 0 through 55 of a list that SerializeTable4 continues at 56. ReadBody calls it
	/// only when headerFieldB is at least 257.
	/// </summary>
	void SerializeTable3( System.IO.BinaryReader r ) {
		// The 56 values are read one by one through fil, with no count in front of them.
		iWatermarkRedactMarkupToRedactAnnot0 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot1 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot2 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot3 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot4 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot5 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot6 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot7 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot8 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot9 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot10 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot11 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot12 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot13 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot14 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot15 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot16 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot17 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot18 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot19 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot20 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot21 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot22 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot23 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot24 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot25 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot26 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot27 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot28 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot29 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot30 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot31 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot32 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot33 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot34 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot35 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot36 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot37 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot38 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot39 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot40 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot41 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot42 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot43 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot44 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot45 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot46 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot47 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot48 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot49 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot50 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot51 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot52 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot53 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot54 = BinaryHelper.fil( r );
		// Index 55 ends this table. Indices 56 and up need a headerFieldB of at least 268.
		iWatermarkRedactMarkupToRedactAnnot55 = BinaryHelper.fil( r );
	}
	/// <summary>
	/// Writes indices 0 through 55 in order, under the same 257 threshold as the read.
	/// </summary>
	void SerializeTable3( System.IO.BinaryWriter w ) {
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot0 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot1 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot2 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot3 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot4 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot5 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot6 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot7 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot8 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot9 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot10 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot11 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot12 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot13 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot14 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot15 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot16 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot17 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot18 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot19 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot20 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot21 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot22 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot23 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot24 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot25 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot26 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot27 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot28 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot29 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot30 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot31 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot32 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot33 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot34 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot35 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot36 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot37 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot38 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot39 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot40 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot41 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot42 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot43 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot44 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot45 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot46 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot47 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot48 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot49 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot50 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot51 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot52 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot53 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot54 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot55 );
	}
	/// <summary>
	/// Continues the same field series from index 56 to 111, which is another 56 values. It has its
	/// own gate at 268, so a record with headerFieldB from 257 to 267 carries only indices 0 to 55.
	/// </summary>
	void SerializeTable4( System.IO.BinaryReader r ) {
		// Numbering goes on from SerializeTable3, so the two methods together read 112 values.
		iWatermarkRedactMarkupToRedactAnnot56 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot57 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot58 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot59 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot60 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot61 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot62 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot63 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot64 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot65 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot66 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot67 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot68 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot69 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot70 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot71 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot72 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot73 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot74 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot75 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot76 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot77 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot78 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot79 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot80 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot81 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot82 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot83 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot84 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot85 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot86 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot87 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot88 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot89 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot90 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot91 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot92 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot93 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot94 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot95 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot96 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot97 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot98 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot99 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot100 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot101 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot102 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot103 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot104 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot105 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot106 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot107 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot108 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot109 = BinaryHelper.fil( r );
		iWatermarkRedactMarkupToRedactAnnot110 = BinaryHelper.fil( r );
		// Index 111 is the last numbered field read in this record.
		iWatermarkRedactMarkupToRedactAnnot111 = BinaryHelper.fil( r );
	}
	/// <summary>
	/// Writes indices 56 through 111 in order, matching the reader under the 268 threshold.
	/// </summary>
	void SerializeTable4( System.IO.BinaryWriter w ) {
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot56 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot57 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot58 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot59 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot60 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot61 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot62 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot63 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot64 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot65 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot66 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot67 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot68 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot69 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot70 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot71 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot72 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot73 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot74 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot75 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot76 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot77 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot78 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot79 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot80 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot81 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot82 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot83 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot84 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot85 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot86 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot87 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot88 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot89 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot90 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot91 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot92 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot93 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot94 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot95 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot96 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot97 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot98 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot99 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot100 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot101 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot102 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot103 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot104 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot105 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot106 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot107 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot108 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot109 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot110 );
		BinaryHelper.fik( w, iWatermarkRedactMarkupToRedactAnnot111 );
	}
	/// <summary>
	/// Reads one 152-byte raw block. ReadBody calls it only when headerFieldB is at least 274. At
	/// end of stream the array comes back shorter than 152 bytes without an exception.
	/// </summary>
	void SerializeTable5( System.IO.BinaryReader r ) {
		// This is the last read in ReadBody, so a short array here is not followed by another read
		// that would fail.
		iTailBytes = r.ReadBytes( 152 );
	}
	/// <summary>
	/// Writes iTailBytes at whatever length it has. A null array throws ArgumentNullException from
	/// BinaryWriter.
	/// </summary>
	void SerializeTable5( System.IO.BinaryWriter w ) {
		w.Write( iTailBytes );
	}
	/// <summary>Load this block from a stream.</summary>
	/// <param name="r">Stream to read from.</param>
	protected override void ReadBody( System.IO.BinaryReader r ) {
		// The header must come first, because it sets headerFieldB, which the gates below test.
		SerializeBase( r );
		// The three count values are interleaved with the sections: each sits just before the
		// section it precedes. The sections' sizes are fixed in this code and are not read from
		// these counts.
		iCountWords = BinaryHelper.fim( r );
		SerializeShorts( r );
		// iCountLongs comes after the short section and before SerializeLongs, and WriteBody keeps
		// the same position.
		iCountLongs = BinaryHelper.fim( r );
		SerializeLongs( r );
		// iCountPairs is the last value before the first table.
		iCountPairs = BinaryHelper.fim( r );
		// The first table is read for every record. Only the four later tables depend on
		// headerFieldB.
		SerializeTable1( r );
		// The thresholds rise (217, 257, 268, 274), so each table present implies all earlier
		// ones. Example: headerFieldB 260 passes 217 and 257, so Table2 and Table3 are read, while
		// Table4 and Table5 are skipped and their fields stay unchanged.
		if( headerFieldB >= 217 )
			SerializeTable2( r );
		// A value from 217 to 256 gives Table2 only.
		if( headerFieldB >= 257 )
			SerializeTable3( r );
		// A value from 268 to 273 adds Table4 but not the 152-byte tail.
		if( headerFieldB >= 268 )
			SerializeTable4( r );
		// A value of 274 or more reads every section.
		if( headerFieldB >= 274 )
			SerializeTable5( r );
	}
	/// <summary>Save this block to a stream.</summary>
	/// <param name="w">Stream to write to.</param>
	protected override void WriteBody( System.IO.BinaryWriter w ) {
		// Writes the sections in exactly the order ReadBody reads them, starting with the header
		// that carries headerFieldB.
		SerializeBase( w );
		// Each count is written back in the same slot it was read from, between the same two
		// sections.
		BinaryHelper.fik( w, iCountWords );
		SerializeShorts( w );
		BinaryHelper.fik( w, iCountLongs );
		SerializeLongs( w );
		BinaryHelper.fik( w, iCountPairs );
		// The first table is written for every record, as it is read.
		SerializeTable1( w );
		// The gates test headerFieldB as it stands now. If it was raised after a read, tables that
		// were never read are written from whatever values their fields hold.
		if( headerFieldB >= 217 )
			SerializeTable2( w );
		// Same 257 threshold as the read, so a record round-tripped unchanged keeps the same set
		// of tables.
		if( headerFieldB >= 257 )
			SerializeTable3( w );
		if( headerFieldB >= 268 )
			SerializeTable4( w );
		// With headerFieldB of 274 or more, the tail array is written last.
		if( headerFieldB >= 274 )
			SerializeTable5( w );
	}
	/// <summary>Shift the stored positions that lie beyond the given offset by the specified delta.</summary>
	/// <param name="offset">Only positions greater than this offset are shifted (exclusive).</param>
	/// <param name="delta">Delta to add to the shifted positions.</param>
	public void IsFlagged( long offset, long delta ) {
		// Each test is independent, so the order of the checks does not change the result. The
		// test is strict: a value equal to offset stays put. Example: offset 500 and delta 20 turn
		// 800 into 820 but leave 500 and 0 alone. A negative delta works the same way: with delta
		// -20, 800 becomes 780. Only the first-table fields listed here move. Fields of the other
		// tables are never changed, even when present.
		if( iDashPattern26 > offset )
			iDashPattern26 += delta;
		// The fields are not tested in index order. Adding a field to this method only needs one
		// more test of the same form; where it goes does not matter.
		if( iDashPattern100 > offset )
			iDashPattern100 += delta;
		if( iDashPattern38 > offset )
			iDashPattern38 += delta;
		if( iDashPattern96 > offset )
			iDashPattern96 += delta;
		if( iDashPattern36 > offset )
			iDashPattern36 += delta;
		if( iDashPattern34 > offset )
			iDashPattern34 += delta;
		if( iDashPattern118 > offset )
			iDashPattern118 += delta;
		if( iDashPattern40 > offset )
			iDashPattern40 += delta;
		if( iDashPattern32 > offset )
			iDashPattern32 += delta;
		if( iDashPattern114 > offset )
			iDashPattern114 += delta;
		// iDashPattern170 is tested like the rest. A value of 0 stays 0 for any offset of 0 or
		// more.
		if( iDashPattern170 > offset )
			iDashPattern170 += delta;
		if( iDashPattern84 > offset )
			iDashPattern84 += delta;
		if( iDashPattern86 > offset )
			iDashPattern86 += delta;
		if( iDashPattern44 > offset )
			iDashPattern44 += delta;
		if( iDashPattern46 > offset )
			iDashPattern46 += delta;
		if( iDashPattern110 > offset )
			iDashPattern110 += delta;
		if( iDashPattern82 > offset )
			iDashPattern82 += delta;
		if( iDashPattern80 > offset )
			iDashPattern80 += delta;
		if( iDashPattern74 > offset )
			iDashPattern74 += delta;
		if( iDashPattern42 > offset )
			iDashPattern42 += delta;
		if( iDashPattern138 > offset )
			iDashPattern138 += delta;
		if( iDashPattern124 > offset )
			iDashPattern124 += delta;
		if( iDashPattern108 > offset )
			iDashPattern108 += delta;
		if( iDashPattern148 > offset )
			iDashPattern148 += delta;
		if( iDashPattern168 > offset )
			iDashPattern168 += delta;
		if( iDashPattern106 > offset )
			iDashPattern106 += delta;
		if( iDashPattern104 > offset )
			iDashPattern104 += delta;
		if( iDashPattern144 > offset )
			iDashPattern144 += delta;
		// iDashPattern182 is the highest-numbered field this method adjusts. Fields 183 to 185 are
		// never shifted.
		if( iDashPattern182 > offset )
			iDashPattern182 += delta;
		if( iDashPattern48 > offset )
			iDashPattern48 += delta;
		if( iDashPattern140 > offset )
			iDashPattern140 += delta;
		if( iDashPattern120 > offset )
			iDashPattern120 += delta;
		if( iDashPattern54 > offset )
			iDashPattern54 += delta;
		if( iDashPattern58 > offset )
			iDashPattern58 += delta;
		if( iDashPattern56 > offset )
			iDashPattern56 += delta;
		if( iDashPattern52 > offset )
			iDashPattern52 += delta;
		if( iDashPattern60 > offset )
			iDashPattern60 += delta;
		if( iDashPattern66 > offset )
			iDashPattern66 += delta;
		if( iDashPattern88 > offset )
			iDashPattern88 += delta;
		if( iDashPattern102 > offset )
			iDashPattern102 += delta;
		if( iDashPattern30 > offset )
			iDashPattern30 += delta;
		if( iDashPattern62 > offset )
			iDashPattern62 += delta;
		if( iDashPattern64 > offset )
			iDashPattern64 += delta;
		// This is the last test. The method changes nothing else in the record, and the new values
		// reach the stream only when WriteBody runs.
		if( iDashPattern50 > offset )
			iDashPattern50 += delta;
	}
}
