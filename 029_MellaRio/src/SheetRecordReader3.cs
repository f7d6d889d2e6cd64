/*
 * Loads a binary workbook stream into a WorkbookContext: first the global records, then one
 * substream per sheet, starting from LoadStreamContent. Each record is a two-byte id, a two-byte
 * size and a body. The methods share _recordId, _recordSize and _data, and many of them read the
 * next id as lookahead and step back two bytes when that record is not theirs. Font, XF and style
 * bodies are only buffered during the globals pass and become objects when the first sheet-info
 * record arrives. Once the encryption record has installed a cipher, every later body is decrypted
 * by its stream position. Sheets are then read or skipped according to the view options, and their
 * cell records go into each sheet's allocator.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

internal class SheetRecordReader3
{
    #region Fields
    private Workbook2 _workbook;
    /// <summary>
    /// Receives every object built from the globals and holds the sheet list that ReadSheets walks
    /// by index.
    /// </summary>
    private WorkbookContext _context;
    /// <summary>
    /// Set by ReadSheets for the sheet being read. Every cell-level reader writes through _cells
    /// and _sheet, so they are only meaningful while ReadSheets runs.
    /// </summary>
    private Allocator _cells;
    private Worksheet2 _sheet;
    /// <summary>
    /// Holds the last id read. Several readers consume the next id as lookahead and either act on
    /// it or step back over it.
    /// </summary>
    private ushort _recordId;
    private ushort _recordSize;
    /// <summary>
    /// Two-byte scratch buffer handed to every ReadUInt16 call.
    /// </summary>
    private byte[] _buffer;
    /// <summary>
    /// Body of the most recent record. Each ReadRecordData call replaces it, so a method must take
    /// what it needs before reading the next record. It is null after a zero-length record.
    /// </summary>
    private byte[] _data;
    private ViewOptions _options;
    /// <summary>
    /// Raw font, XF and style bodies gathered during the globals pass; ReadBoundSheets turns them
    /// into objects.
    /// </summary>
    private ArrayList _xfRecords;
    private ArrayList _styleRecords;
    private ArrayList _fontRecords;
    /// <summary>
    /// Null until the encryption record is read. Once set, Decrypt applies it to every body read
    /// through ReadRecordData.
    /// </summary>
    private RecordCipher _cipher;
    private Session _version = Session.Biff8;
    #endregion

    internal Session Version
    {
        get { return _version; }
    }

    /// <summary>
    /// Takes the sheets context from the workbook and calls rhq() on it before any record is read.
    /// When options is null, every sheet is loaded and formulas are parsed in full.
    /// </summary>
    internal SheetRecordReader3(Workbook2 workbook, ViewOptions options)
    {
        _workbook = workbook;
        _context = _workbook.Sheets();
        _context.rhq();
        _buffer = new byte[2];
        _options = options;
    }

    #region Methods

    /// <summary>
    /// Reads the opening record raw, without Decrypt, because no cipher exists yet. It throws a
    /// plain Exception unless the id is 2057 and the second body byte is 6.
    /// </summary>
    private void ReadBof(BinaryRecordReader reader)
    {
        _recordId = reader.ReadUInt16(_buffer);
        if (_recordId != 2057)
        {
            throw new Exception("");
        }
        _recordSize = reader.ReadUInt16(_buffer);
        _data = new byte[_recordSize];
        reader.ReadBytes(_data);
        if (_data[1] != 6)
        {
            throw new Exception("");
        }
        _version = Session.Biff8;
    }

    /// <summary>
    /// ReadGlobals has already consumed the id of the first 1054 record, which is why this is a
    /// do-while: it reads that body, then keeps going while the next id is 1054. Each body becomes
    /// a DefinedNameRecord3 in rhu(), and the index in its first two bytes is passed to rfo
    /// whenever it exceeds rhm(). This keeps the stored maximum up to date.
    /// </summary>
    private void ReadFormats(BinaryRecordReader reader)
    {
        do
        {
            ReadRecordData(reader);
            DefinedNameRecord3 format = new DefinedNameRecord3();
            format.SetPayload(_data);
            _context.rhu().Add(format);
            ushort index = BitConverter.ToUInt16(_data, 0);
            if (index > _context.rhm())
            {
                _context.rfo(index);
            }
            _recordId = reader.ReadUInt16(_buffer);
        }
        while (_recordId == 1054);
        // Steps back over the id that ended the run, so the caller's dispatch loop reads it again
        // as the next record.
        reader.SkipBytes(-2);
    }

    /// <summary>
    /// Expects the id to be consumed already. It reads the size, allocates a body of exactly that
    /// many bytes and decrypts it through Decrypt. A size of 0 leaves _data null, so a caller that
    /// indexes _data throws on an empty record. Returns the size, which is also kept in
    /// _recordSize.
    /// </summary>
    private int ReadRecordData(BinaryRecordReader reader)
    {
        _recordSize = reader.ReadUInt16(_buffer);
        if (_recordSize != 0)
        {
            _data = new byte[_recordSize];
            reader.ReadBytes(_data);
            Decrypt(reader);
        }
        else
        {
            _data = null;
        }
        return _recordSize;
    }

    /// <summary>
    /// Buffers this XF body and each 224 body that directly follows, in stream order. Nothing is
    /// parsed here; ReadBoundSheets parses them later in the same order.
    /// </summary>
    private void ReadExtendedFormats(BinaryRecordReader reader)
    {
        _xfRecords = new ArrayList();
        ReadRecordData(reader);
        _xfRecords.Add(_data);
        _recordId = reader.ReadUInt16(_buffer);
        while (_recordId == 224)
        {
            ReadRecordData(reader);
            _xfRecords.Add(_data);
            _recordId = reader.ReadUInt16(_buffer);
        }
        reader.SkipBytes(-2);
    }

    /// <summary>
    /// Parses one buffered XF body into a CellFormat7 bound to the context and appends it through
    /// yra. ReadBoundSheets calls this only after all buffered fonts have been added.
    /// </summary>
    private void AddExtendedFormat(byte[] data)
    {
        CellFormat7 format = new CellFormat7(_context);
        format.ParseRecord(data);
        _context.rhv().yra(format);
    }

    /// <summary>
    /// Decodes the sheet-info body already held in _data. The name starts at offset 8. Byte 7
    /// selects UTF-16 (nonzero) or one byte per character, byte 5 the sheet kind, and byte 4 the
    /// value passed to SetAlignment. rgm(name) yields the index used by the later rgm(index) calls.
    /// </summary>
    private void ReadSheetInfo(BinaryRecordReader reader)
    {
        try
        {
            string name;
            int index;
            // One-byte names are widened to UTF-16 by putting each byte in the low half of a
            // two-byte slot, with the high halves left zero. For a 12-byte body the name is 4
            // bytes, and chars has 2*12-16 = 8 bytes, which decode to 4 characters.
            if (_data[7] == 0)
            {
                byte[] chars = new byte[2 * _data.Length - 16];
                for (int i = 0; i < _data.Length - 8; i++)
                {
                    chars[2 * i] = _data[8 + i];
                }
                name = Encoding.Unicode.GetString(chars);
                index = _context.rgm(name);
                // Kind byte: 0 gives Worksheet, 2 gives Chart, 6 gives VbModule, and any other
                // value gives Other. In the UTF-16 branch below there is no case for 6, so there a
                // 6 gives Other.
                if (_data[5] == 0)
                {
                    _context.rgm(index).SetPrintMode(BoundSheetType.Worksheet);
                }
                else if (_data[5] == 2)
                {
                    _context.rgm(index).SetPrintMode(BoundSheetType.Chart);
                }
                else if (_data[5] == 6)
                {
                    _context.rgm(index).SetPrintMode(BoundSheetType.VbModule);
                }
                else
                {
                    _context.rgm(index).SetPrintMode(BoundSheetType.Other);
                }
            }
            else
            {
                name = Encoding.Unicode.GetString(_data, 8, _data.Length - 8);
                index = _context.rgm(name);
                if (_data[5] == 0)
                {
                    _context.rgm(index).SetPrintMode(BoundSheetType.Worksheet);
                }
                else if (_data[5] == 2)
                {
                    _context.rgm(index).SetPrintMode(BoundSheetType.Chart);
                }
                else
                {
                    _context.rgm(index).SetPrintMode(BoundSheetType.Other);
                }
            }
            _context.rgm(index).SetAlignment(_data[4]);
        }
        catch
        {
            // Any failure in the decoding above, such as an index past the end of a short body, is
            // reported as InvalidSheetInfo, and the inner exception is not kept.
            throw new CriteriaException(StatusCode.InvalidSheetInfo, "");
        }
    }

    /// <summary>
    /// Collects this body and each id-60 body right after it, in order. The whole list goes to
    /// ContinueRecordReader.ReadStringRecords as separate arrays, split where the records were
    /// split.
    /// </summary>
    private void ReadSharedStrings(BinaryRecordReader reader)
    {
        ArrayList records = new ArrayList();
        ReadRecordData(reader);
        records.Add(_data);
        _recordId = reader.ReadUInt16(_buffer);
        while (_recordId == 60)
        {
            ReadRecordData(reader);
            records.Add(_data);
            _recordId = reader.ReadUInt16(_buffer);
        }
        reader.SkipBytes(-2);
        ContinueRecordReader.ReadStringRecords(records, _context);
    }

    /// <summary>
    /// Reads the opening record through ReadBof, then dispatches on each id until id 10 ends the
    /// globals. Each reader reads its own size and body, and unknown records are skipped by their
    /// size. Only bodies read after the encryption case has set _cipher are decrypted.
    /// </summary>
    private void ReadGlobals(BinaryRecordReader reader)
    {
        ReadBof(reader);
        while (true)
        {
            _recordId = reader.ReadUInt16(_buffer);
            switch (_recordId)
            {
                case 10:
                    // Id 10 closes the globals. Only its two-byte size field is skipped, so it is
                    // treated as having no body.
                    reader.SkipBytes(2);
                    // Example with integer division: rif()=7 and rig()=5 give width ((56+5)/8+1)*8
                    // = (7+1)*8 = 64 and scale (64-5)/7 ≈ 8.43.
                    int width = ((_context.rif() * 8 + _context.rig()) / 8 + 1) * 8;
                    double scale = (double)(width - _context.rig()) / (double)_context.rif();
                    // Every sheet known from the sheet-info records gets the same scale before any
                    // sheet substream is read.
                    for (int i = 0; i < _context.Count; i++)
                    {
                        Allocator cells = _context.rgm(i).Context();
                        cells.MarkZoomChanged(scale);
                    }
                    return;
                case 23:
                    ReadExternSheets(reader);
                    break;
                case 24:
                    ReadNames(reader);
                    break;
                case 47:
                    {
                        // This body is read directly rather than through ReadRecordData, so it
                        // never passes through Decrypt. If bytes 0 and 1 are both zero, or byte 4
                        // is not 1, loading ends with UnsupportedEncryption. Three 16-byte fields
                        // are then copied from offsets 6, 22 and 38, so the body must hold at
                        // least 54 bytes.
                        _recordSize = reader.ReadUInt16(_buffer);
                        _data = new byte[_recordSize];
                        reader.ReadBytes(_data);
                        if (_data[0] == 0 && _data[1] == 0)
                        {
                            throw new CriteriaException(StatusCode.UnsupportedEncryption, "");
                        }
                        if (_data[4] != 1)
                        {
                            throw new CriteriaException(StatusCode.UnsupportedEncryption, "");
                        }
                        byte[] salt = new byte[16];
                        byte[] verifier = new byte[16];
                        byte[] verifierHash = new byte[16];
                        Array.Copy(_data, 6, salt, 0, 16);
                        Array.Copy(_data, 22, verifier, 0, 16);
                        Array.Copy(_data, 38, verifierHash, 0, 16);
                        // Uses the password from the document's xjp() when it is non-null and
                        // non-empty, and an empty one otherwise. Any exception from building the
                        // cipher or from handing it to the context through rfo ends loading with
                        // InvalidPassword.
                        try
                        {
                            if (_workbook.Document().xjp() != null && _workbook.Document().xjp() != "")
                            {
                                _cipher = new RecordCipher(_workbook.Document().xjp(), salt, verifier, verifierHash);
                            }
                            else
                            {
                                _cipher = new RecordCipher("", salt, verifier, verifierHash);
                            }
                            _context.rfo(_cipher);
                        }
                        catch
                        {
                            if (_workbook.Document().xjp() == null || _workbook.Document().xjp() == "")
                            {
                                throw new CriteriaException(StatusCode.InvalidPassword, "");
                            }
                            throw new CriteriaException(StatusCode.InvalidPassword, "");
                        }
                        break;
                    }
                case 49:
                    ReadFonts(reader);
                    break;
                case 61:
                    ReadWindow1(reader);
                    break;
                case 133:
                    ReadBoundSheets(reader);
                    break;
                case 146:
                    ReadPalette(reader);
                    break;
                case 224:
                    ReadExtendedFormats(reader);
                    break;
                case 252:
                    ReadSharedStrings(reader);
                    break;
                case 430:
                    ReadSupportingBook(reader);
                    break;
                case 659:
                    ReadStyles(reader);
                    break;
                case 1054:
                    ReadFormats(reader);
                    break;
                default:
                    // Unknown global records are skipped by their size without being read or
                    // decrypted.
                    _recordSize = reader.ReadUInt16(_buffer);
                    reader.SkipBytes(_recordSize);
                    break;
            }
        }
    }

    /// <summary>
    /// After a two-byte count come 6-byte entries of book, first sheet and last sheet, which
    /// replace the contents of rgr(). When count*6+2 fits within 8224 bytes, every entry comes from
    /// this body; count 3 needs 20 bytes, with entries read at offsets 2, 8 and 14.
    /// </summary>
    private void ReadExternSheets(BinaryRecordReader reader)
    {
        ReadRecordData(reader);
        ushort count = BitConverter.ToUInt16(_data, 0);
        _context.rgr().Clear();
        if (count * 6 + 2 <= 8224)
        {
            for (int i = 0; i < count; i++)
            {
                ushort book = BitConverter.ToUInt16(_data, 6 * i + 2);
                ushort firstSheet = BitConverter.ToUInt16(_data, 6 * i + 4);
                ushort lastSheet = BitConverter.ToUInt16(_data, 6 * i + 6);
                _context.rgr().kly(book, firstSheet, lastSheet);
            }
            return;
        }
        // If the entries don't fit, for example count 1400 needs 8402 bytes, this body supplies
        // (Length-2)/6 whole entries. The rest come from the id-60 records that follow, whose
        // entries start at offset 0.
        int entries = (_data.Length - 2) / 6;
        for (int i = 0; i < entries; i++)
        {
            ushort book = BitConverter.ToUInt16(_data, 6 * i + 2);
            ushort firstSheet = BitConverter.ToUInt16(_data, 6 * i + 4);
            ushort lastSheet = BitConverter.ToUInt16(_data, 6 * i + 6);
            _context.rgr().kly(book, firstSheet, lastSheet);
        }
        // Continuation bodies hold only entries, with no count, hence offsets 6*i, 6*i+2 and
        // 6*i+4.
        _recordId = reader.ReadUInt16(_buffer);
        while (_recordId == 60)
        {
            ReadRecordData(reader);
            entries = _data.Length / 6;
            for (int i = 0; i < entries; i++)
            {
                ushort book = BitConverter.ToUInt16(_data, 6 * i);
                ushort firstSheet = BitConverter.ToUInt16(_data, 6 * i + 2);
                ushort lastSheet = BitConverter.ToUInt16(_data, 6 * i + 4);
                _context.rgr().kly(book, firstSheet, lastSheet);
            }
            _recordId = reader.ReadUInt16(_buffer);
        }
        reader.SkipBytes(-2);
    }

    /// <summary>
    /// Builds one Hyperlink3 from this body, the id-35 records after it and any id-89 cache blocks
    /// after those. It then adds the link to rgg(), which is created here on first use.
    /// </summary>
    private void ReadSupportingBook(BinaryRecordReader reader)
    {
        ReadRecordData(reader);
        if (_context.rgg() == null)
        {
            _context.rfo(new NameCollection());
        }
        Hyperlink3 link = new Hyperlink3();
        // A 4-byte body holds no strings. Bytes 2 and 3 equal to 1 and 4 mark Internal, and rge
        // receives rgg().Count as it stands before this link is added. Byte 0 equal to 1 with
        // bytes 2 and 3 equal to 1 and 58 marks AddIn, and any other 4-byte body keeps the link's
        // default kind.
        if (_data.Length == 4)
        {
            if (_data[2] == 1 && _data[3] == 4)
            {
                link.Kind(RecordKind2.Internal);
                _context.rge(_context.rgg().Count);
            }
            else if (_data[0] == 1 && _data[2] == 1 && _data[3] == 58)
            {
                link.Kind(RecordKind2.AddIn);
            }
        }
        else
        {
            // Otherwise the first two bytes count sheets: zero means Dde, anything else External.
            // Each string is a two-byte length, a flag byte, then the characters. Flag 1 means
            // UTF-16 (length*2 bytes) and any other flag means one byte each, so length 5 with
            // flag 0 moves pos by 3+5 = 8.
            int sheetCount = BitConverter.ToUInt16(_data, 0);
            link.Kind(sheetCount == 0 ? RecordKind2.Dde : RecordKind2.External);
            int pos = 2;
            int length = BitConverter.ToUInt16(_data, pos);
            if (_data[pos + 2] != 1)
            {
                link.Address(Encoding.ASCII.GetString(_data, pos + 3, length));
                pos += 3 + length;
            }
            else
            {
                link.Address(Encoding.Unicode.GetString(_data, pos + 3, length * 2));
                pos += 3 + length * 2;
            }
            if (sheetCount != 0)
            {
                string[] sheetNames = new string[sheetCount];
                for (int i = 0; i < sheetCount; i++)
                {
                    length = BitConverter.ToUInt16(_data, pos);
                    if (_data[pos + 2] != 1)
                    {
                        sheetNames[i] = Encoding.ASCII.GetString(_data, pos + 3, length);
                        pos += 3 + length;
                    }
                    else
                    {
                        sheetNames[i] = Encoding.Unicode.GetString(_data, pos + 3, length * 2);
                        pos += 3 + length * 2;
                    }
                    // If the body is used up before the last name, the names continue in an id-60
                    // record read from offset 0. Any other id ends the list early and leaves the
                    // remaining slots of sheetNames null.
                    if (pos >= _recordSize && i != sheetCount - 1)
                    {
                        _recordId = reader.ReadUInt16(_buffer);
                        if (_recordId != 60)
                        {
                            reader.SkipBytes(-2);
                            break;
                        }
                        ReadRecordData(reader);
                        pos = 0;
                    }
                }
                link.SubAddresses(sheetNames);
            }
        }

        _recordId = reader.ReadUInt16(_buffer);
        // Each id-35 record becomes a CellRecord3 of this link. Flags are at 0, a 32-bit value at
        // 2, the text length at 6, the encoding flag at 7 and the text from 8. Any bytes after the
        // text are kept as the entry's payload.
        while (_recordId == 35)
        {
            ReadRecordData(reader);
            CellRecord3 name = new CellRecord3(link);
            name.SetFlags(BitConverter.ToUInt16(_data, 0));
            name.SetIndex(BitConverter.ToInt32(_data, 2));
            int offset = 8;
            if (_data[7] != 0)
            {
                name.SetText(Encoding.Unicode.GetString(_data, 8, _data[6] * 2));
                offset += _data[6] * 2;
            }
            else
            {
                name.SetText(Encoding.ASCII.GetString(_data, 8, _data[6]));
                offset += _data[6];
            }
            if (_data.Length - offset > 0)
            {
                byte[] payload = new byte[_data.Length - offset];
                Array.Copy(_data, offset, payload, 0, payload.Length);
                name.SetPayload(payload);
            }
            // A Dde link whose first entry body is exactly 9 bytes long is switched to Ole before
            // that entry is added.
            if (link.Kind() == RecordKind2.Dde && link.Entries().Count == 0 && _data.Length == 9)
            {
                link.Kind(RecordKind2.Ole);
            }
            link.Entries().Add(name);
            _recordId = reader.ReadUInt16(_buffer);
        }
        reader.SkipBytes(-2);
        // The link is added before its cache blocks are read; ReadCachedValues writes into it
        // afterwards through GetOrCreateDetail.
        _context.rgg().AddEntry(link);

        _recordId = reader.ReadUInt16(_buffer);
        while (_recordId == 89)
        {
            ReadCachedValues(reader, link);
            _recordId = reader.ReadUInt16(_buffer);
        }
        reader.SkipBytes(-2);
    }

    /// <summary>
    /// Reads one cache block: a count of row records at offset 0 and a sheet index at offset 2. A
    /// count of zero returns without touching the link. Each row record must have id 90 or 60, and
    /// any other id is stepped back over and ends the block. A row's columns run from byte 1 to
    /// byte 0, its row number is at 2, and its values start at offset 4.
    /// </summary>
    private void ReadCachedValues(BinaryRecordReader reader, Hyperlink3 link)
    {
        ReadRecordData(reader);
        int count = BitConverter.ToUInt16(_data, 0);
        int sheetIndex = BitConverter.ToUInt16(_data, 2);
        if (count == 0)
        {
            return;
        }
        SortedRecordList2 detail = link.GetOrCreateDetail(sheetIndex);
        for (int d = 0; d < count; d++)
        {
            _recordId = reader.ReadUInt16(_buffer);
            if (_recordId != 90 && _recordId != 60)
            {
                reader.SkipBytes(-2);
                return;
            }
            ReadRecordData(reader);
            int firstColumn = _data[1];
            int lastColumn = _data[0];
            int row = BitConverter.ToUInt16(_data, 2);
            Packet values = detail.GetOrAddRecord(row);
            int pos = 4;
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                // Values may run past the body into id-60 continuations, and pos restarts at 0 in
                // each new body.
                if (pos >= _data.Length)
                {
                    _recordId = reader.ReadUInt16(_buffer);
                    if (_recordId != 60)
                    {
                        reader.SkipBytes(-2);
                        break;
                    }
                    ReadRecordData(reader);
                    pos = 0;
                }
                // A fixed-width value (a type byte plus 8 bytes) that would cross the end of the
                // body is rebuilt by joining the unread tail with the next continuation. A 4-byte
                // tail and a 20-byte continuation give a 24-byte _data read from pos 0. Strings
                // (type 2) are not joined this way.
                if (_data[pos] != 2 && pos + 9 > _data.Length)
                {
                    byte[] rest = _data;
                    _recordId = reader.ReadUInt16(_buffer);
                    if (_recordId != 60)
                    {
                        reader.SkipBytes(-2);
                        break;
                    }
                    ReadRecordData(reader);
                    byte[] next = _data;
                    _data = new byte[next.Length + rest.Length - pos];
                    Array.Copy(rest, pos, _data, 0, rest.Length - pos);
                    Array.Copy(next, 0, _data, rest.Length - pos, next.Length);
                    pos = 0;
                }
                // Type 0 skips 9 bytes, 1 writes a double, and 2 writes a string whose two-byte
                // length is followed by a flag byte (nonzero means UTF-16). Type 4 writes a
                // boolean from the next byte, and 16 writes an error token through ByteToToken.
                // Type 3 or any unknown type returns from the whole method, leaving the block's
                // later rows unread.
                byte type = _data[pos];
                switch (type)
                {
                    case 0:
                        pos += 9;
                        break;
                    case 1:
                        values.WriteField(column, BitConverter.ToDouble(_data, pos + 1));
                        pos += 9;
                        break;
                    case 2:
                        {
                            int length = BitConverter.ToUInt16(_data, pos + 1);
                            if (_data[pos + 3] != 0)
                            {
                                values.WriteField(column, Encoding.Unicode.GetString(_data, pos + 4, length * 2));
                                pos += 4 + length * 2;
                            }
                            else
                            {
                                values.WriteField(column, Encoding.ASCII.GetString(_data, pos + 4, length));
                                pos += 4 + length;
                            }
                            break;
                        }
                    case 3:
                        return;
                    case 4:
                        values.WriteField(column, _data[pos + 1] == 1);
                        pos += 9;
                        break;
                    case 16:
                        values.WriteField(column, CodeConverter.ByteToToken(_data[pos + 1]));
                        pos += 9;
                        break;
                    default:
                        return;
                }
            }
        }
    }

    /// <summary>
    /// Buffers style bodies for AddStyle, appending to any list left by an earlier run of 659
    /// records.
    /// </summary>
    private void ReadStyles(BinaryRecordReader reader)
    {
        ReadRecordData(reader);
        if (_styleRecords == null)
        {
            _styleRecords = new ArrayList();
        }
        _styleRecords.Add(_data);
        _recordId = reader.ReadUInt16(_buffer);
        while (_recordId == 659)
        {
            ReadRecordData(reader);
            _styleRecords.Add(_data);
            _recordId = reader.ReadUInt16(_buffer);
        }
        reader.SkipBytes(-2);
    }

    /// <summary>
    /// The first sheet-info record triggers conversion of the buffered globals: fonts, then XFs,
    /// then styles, because AddStyle looks up formats by index through yqz. Font and XF records
    /// must therefore come before this record, or the null lists throw. rih() runs once all three
    /// are added.
    /// </summary>
    private void ReadBoundSheets(BinaryRecordReader reader)
    {
        for (int i = 0; i < _fontRecords.Count; i++)
        {
            AddFont((byte[])_fontRecords[i]);
        }
        _fontRecords = null;
        for (int i = 0; i < _xfRecords.Count; i++)
        {
            AddExtendedFormat((byte[])_xfRecords[i]);
        }
        if (_styleRecords != null)
        {
            for (int i = 0; i < _styleRecords.Count; i++)
            {
                AddStyle((byte[])_styleRecords[i]);
            }
        }
        _context.rih();
        _xfRecords = null;
        do
        {
            // Sheet-info bodies are read here rather than through ReadRecordData so that only the
            // bytes from offset 4 onward are decrypted; the first four stay as read. The position
            // is the stream offset of body byte 4: GetPosition() minus the body length, plus 4.
            _recordSize = reader.ReadUInt16(_buffer);
            _data = new byte[_recordSize];
            reader.ReadBytes(_data);
            if (_cipher != null)
            {
                uint position = (uint)(reader.GetPosition() - _data.Length + 4L);
                byte[] plain = _cipher.DecryptRange(_data, 4, (ushort)(_data.Length - 4), position);
                Array.Copy(plain, 0, _data, 4, plain.Length);
            }
            // Reads each consecutive 133 record; the first id that differs is stepped back over.
            ReadSheetInfo(reader);
            _recordId = reader.ReadUInt16(_buffer);
        }
        while (_recordId == 133);
        reader.SkipBytes(-2);
    }

    /// <summary>
    /// The first two bytes carry a built-in flag in bit 15 and a format index in the low 12 bits,
    /// so 0x8010 is built-in with index 16. Built-in styles pick a name by byte 2, and cases 1 and
    /// 2 add the decimal text of byte 3. User-defined styles return at once when byte 2 is zero;
    /// otherwise their name is read from offset 5, in UTF-16 when byte 4 is nonzero.
    /// </summary>
    private void AddStyle(byte[] data)
    {
        int formatIndex = BitConverter.ToUInt16(data, 0);
        int builtIn = formatIndex & 32768;
        formatIndex &= 4095;
        string name = "";
        if (builtIn != 0)
        {
            switch (data[2])
            {
                case 0:
                    name = "";
                    break;
                case 1:
                    name = "" + data[3].ToString();
                    break;
                case 2:
                    name = "" + data[3].ToString();
                    break;
                case 3:
                    name = "";
                    break;
                case 4:
                    name = "";
                    break;
                case 5:
                    name = "";
                    break;
                case 6:
                    name = "";
                    break;
                case 7:
                    name = "";
                    break;
                case 8:
                    name = "";
                    break;
                case 9:
                    name = "";
                    break;
            }
        }
        else
        {
            if (data[2] == 0)
            {
                return;
            }
            if (data[4] != 0)
            {
                name = Encoding.Unicode.GetString(data, 5, data.Length - 5);
            }
            else
            {
                // Same widening as in ReadSheetInfo: data.Length-5 one-byte characters become
                // 2*data.Length-10 bytes of UTF-16.
                byte[] chars = new byte[2 * data.Length - 10];
                for (int i = 0; i < data.Length - 5; i++)
                {
                    chars[2 * i] = data[i + 5];
                }
                name = Encoding.Unicode.GetString(chars);
            }
        }
        // With an empty name the format stays unchanged. Otherwise the format already stored at
        // formatIndex is added to GetSharedStrings() and then given the name.
        if (name == null || name == "")
        {
            return;
        }
        CellFormat7 format = _context.rhv().yqz(formatIndex);
        _context.GetSharedStrings().Add(format);
        format.SetText(name);
    }

    /// <summary>
    /// Called right after a body has been read, so GetPosition() minus its length is the stream
    /// offset where the body began. The cipher uses that offset, and _data is replaced by the
    /// decrypted bytes. Without a cipher the body is left as read.
    /// </summary>
    private void Decrypt(BinaryRecordReader reader)
    {
        if (_cipher != null)
        {
            uint position = (uint)(reader.GetPosition() - _data.Length);
            _data = _cipher.DecryptRange(_data, 0, (ushort)_data.Length, position);
        }
    }

    /// <summary>
    /// Buffers font bodies in stream order. A new list is started each time, and ReadBoundSheets
    /// later converts it through AddFont.
    /// </summary>
    private void ReadFonts(BinaryRecordReader reader)
    {
        _fontRecords = new ArrayList();
        ReadRecordData(reader);
        _fontRecords.Add(_data);
        _recordId = reader.ReadUInt16(_buffer);
        while (_recordId == 49)
        {
            ReadRecordData(reader);
            _fontRecords.Add(_data);
            _recordId = reader.ReadUInt16(_buffer);
        }
        reader.SkipBytes(-2);
    }

    /// <summary>
    /// Font indexes skip 4. While the list holds at most 3 fonts, a new font gets the current
    /// count; after that it gets count+1. Counts 0 to 3 give indexes 0 to 3, count 4 gives 5, and
    /// count 5 gives 6.
    /// </summary>
    private void AddFont(byte[] data)
    {
        FontInfo2 font = new FontInfo2(_context, null, false);
        font.LoadFromBytes(data);
        if (_context.rht().Count <= 3)
        {
            font.Index(_context.rht().Count);
        }
        else
        {
            font.Index(_context.rht().Count + 1);
        }
        _context.rht().Add(font);
    }

    /// <summary>
    /// Byte 8 holds three flags, masks 8, 16 and 32, which go to the document's xjp, xjr and xio
    /// setters. The two-byte values at offsets 10 and 12 go to rfj and rgr.
    /// </summary>
    private void ReadWindow1(BinaryRecordReader reader)
    {
        ReadRecordData(reader);
        byte flags = _data[8];
        _context.rgl().Document().xjp((flags & 8) != 0);
        _context.rgl().Document().xjr((flags & 16) != 0);
        _context.rgl().Document().xio((flags & 32) != 0);
        _context.rfj(BitConverter.ToUInt16(_data, 10));
        _context.rgr(BitConverter.ToUInt16(_data, 12));
    }

    /// <summary>
    /// Same do-while pattern as ReadFormats: the first id-24 id was consumed by ReadGlobals, and
    /// each body is handled by ApplyName.
    /// </summary>
    private void ReadNames(BinaryRecordReader reader)
    {
        do
        {
            ReadRecordData(reader);
            ApplyName();
            _recordId = reader.ReadUInt16(_buffer);
        }
        while (_recordId == 24);
        reader.SkipBytes(-2);
    }

    /// <summary>
    /// Parses the body into a CellRecord and passes it to ouo with false. Only then does it check
    /// the text. Sheet access uses Index()-1, and an index of 0 or less or a hidden name is
    /// skipped. The first check sets the sheet's PrintArea from DispatchNames and clears
    /// IsPrintAreaChanged.
    /// </summary>
    private void ApplyName()
    {
        CellRecord name = new CellRecord(_context);
        name.Parse(_data);
        _context.rft().ouo(name, false);
        string text = name.Text();
        if (text == null)
        {
            return;
        }
        string first;
        string second;
        if (text == "")
        {
            if (name.Index() <= 0 || name.IsHidden)
            {
                return;
            }
            FormulaReaderDispatcher.DispatchNames(name, true, out first, out second);
            _context.rgm(name.Index() - 1).ActiveCell().PrintArea = first;
            _context.rgm(name.Index() - 1).ActiveCell().IsPrintAreaChanged = false;
            return;
        }
        if (text == "")
        {
            if (name.Index() <= 0 || name.IsHidden)
            {
                return;
            }
            // This branch uses both outputs of DispatchNames, the first for title rows and the
            // second for title columns, then clears IsPrintTitlesChanged.
            FormulaReaderDispatcher.DispatchNames(name, false, out first, out second);
            _context.rgm(name.Index() - 1).ActiveCell().PrintTitleRows(first);
            _context.rgm(name.Index() - 1).ActiveCell().PrintTitleColumns(second);
            _context.rgm(name.Index() - 1).ActiveCell().IsPrintTitlesChanged = false;
        }
    }

    /// <summary>
    /// Reads only a formula's cached result, for when view options turn full formulas off. It sets
    /// the 2 bit in byte 14 of the body copy. When bytes 12 and 13 are both 255, byte 6 picks the
    /// result: 1 is a boolean from byte 8 and 2 is error text from byte 8. Kinds 0 and 3 bind
    /// nothing, and any other kind is a double read from bytes 6 to 13. Otherwise those 8 bytes are
    /// the double.
    /// </summary>
    private void ReadFormulaValue(BinaryRecordReader reader)
    {
        ReadRecordData(reader);
        _data[14] |= 2;
        ushort row = BitConverter.ToUInt16(_data, 0);
        ushort column = BitConverter.ToUInt16(_data, 2);
        ushort format = BitConverter.ToUInt16(_data, 4);
        Cell cell = _cells.Cells().GetOrCreateCell(row, column, false, false, false);
        cell.SetState(format);
        object value = null;
        if (_data[12] == 255 && _data[13] == 255)
        {
            switch (_data[6])
            {
                case 0:
                    break;
                case 1:
                    if (_data[8] == 0)
                    {
                        value = ExcelConstants.FalseValue;
                    }
                    else
                    {
                        value = ExcelConstants.TrueValue;
                    }
                    break;
                case 2:
                    value = CodeConverter.ByteToText(_data[8]);
                    break;
                case 3:
                    value = null;
                    break;
                default:
                    {
                        double number = BitConverter.ToDouble(_data, 6);
                        // A zero result binds ExcelConstants.ZeroValue instead of a boxed 0.0; the
                        // same holds in the branch below.
                        if (number == 0d)
                        {
                            value = ExcelConstants.ZeroValue;
                        }
                        else
                        {
                            value = number;
                        }
                        break;
                    }
            }
        }
        else
        {
            double number = BitConverter.ToDouble(_data, 6);
            if (number == 0d)
            {
                value = ExcelConstants.ZeroValue;
            }
            else
            {
                value = number;
            }
        }
        cell.Bind(value);

        // A following id-519 record holds the result text. If byte 2 is nonzero the text is UTF-16
        // from offset 3; otherwise it is one byte per character, widened as elsewhere. A 545 or
        // 1212 record in between is skipped, and then 519 is looked for, with one-byte text
        // decoded through Encoding.ASCII. Any other id is stepped back over.
        _recordId = reader.ReadUInt16(_buffer);
        ushort next = _recordId;
        string text;
        if (next == 519)
        {
            ReadRecordData(reader);
            if (_data[2] != 0)
            {
                text = Encoding.Unicode.GetString(_data, 3, _data.Length - 3);
            }
            else
            {
                byte[] chars = new byte[2 * _data.Length - 6];
                for (int i = 0; i < _data.Length - 3; i++)
                {
                    chars[2 * i] = _data[i + 3];
                }
                text = Encoding.Unicode.GetString(chars);
            }
            cell.ParseAndSetText(text);
            return;
        }
        if (next == 545 || next == 1212)
        {
            _recordSize = reader.ReadUInt16(_buffer);
            reader.SkipBytes(_recordSize);
            _recordId = reader.ReadUInt16(_buffer);
            if (_recordId != 519)
            {
                reader.SkipBytes(-2);
                return;
            }
            ReadRecordData(reader);
            if (_data[2] != 0)
            {
                text = Encoding.Unicode.GetString(_data, 3, _data.Length - 3);
            }
            else
            {
                text = Encoding.ASCII.GetString(_data, 3, _data.Length - 3);
            }
            cell.ParseAndSetText(text);
            return;
        }
        reader.SkipBytes(-2);
    }

    /// <summary>
    /// Full formula path: cell.ReadRecord parses the whole body for _version. The next record
    /// decides what else is read. 519 binds text immediately, 545 attaches an array formula and
    /// then an optional 519, and 1212 attaches a shared formula and then an optional 519 or 545.
    /// Any other id is stepped back over.
    /// </summary>
    private void ReadFormula(BinaryRecordReader reader)
    {
        ReadRecordData(reader);
        ushort row = BitConverter.ToUInt16(_data, 0);
        ushort column = BitConverter.ToUInt16(_data, 2);
        ushort format = BitConverter.ToUInt16(_data, 4);
        Cell cell = _cells.Cells().GetOrCreateCell(row, column, false, false, false);
        cell.SetState(format);
        cell.ReadRecord(_data, _version);
        _recordId = reader.ReadUInt16(_buffer);
        ushort next = _recordId;
        string text;
        if (next == 519)
        {
            ReadRecordData(reader);
            if (_data[2] != 0)
            {
                text = Encoding.Unicode.GetString(_data, 3, _data.Length - 3);
            }
            else
            {
                byte[] chars = new byte[2 * _data.Length - 6];
                for (int i = 0; i < _data.Length - 3; i++)
                {
                    chars[2 * i] = _data[i + 3];
                }
                text = Encoding.Unicode.GetString(chars);
            }
            cell.Bind(text);
            return;
        }
        if (next == 545)
        {
            ReadArrayFormula(cell, reader);
            _recordId = reader.ReadUInt16(_buffer);
            if (_recordId != 519)
            {
                reader.SkipBytes(-2);
                return;
            }
            ReadRecordData(reader);
            if (_data[2] != 0)
            {
                text = Encoding.Unicode.GetString(_data, 3, _data.Length - 3);
            }
            else
            {
                text = Encoding.ASCII.GetString(_data, 3, _data.Length - 3);
            }
            cell.Bind(text);
            return;
        }
        if (next == 1212)
        {
            ReadSharedFormula(cell, reader);
            _recordId = reader.ReadUInt16(_buffer);
            ushort following = _recordId;
            if (following == 519)
            {
                ReadRecordData(reader);
                if (_data[2] != 0)
                {
                    text = Encoding.Unicode.GetString(_data, 3, _data.Length - 3);
                }
                else
                {
                    // In this branch one-byte text is decoded through
                    // StringCodec.ReadUnicodeString rather than by widening.
                    text = StringCodec.ReadUnicodeString(_data, 3, _data.Length - 3);
                }
                cell.Bind(text);
                return;
            }
            if (following == 545)
            {
                ReadArrayFormula(cell, reader);
                return;
            }
            reader.SkipBytes(-2);
            return;
        }
        reader.SkipBytes(-2);
    }

    /// <summary>
    /// The range comes from the first six bytes: two-byte FirstX and LastX, then one-byte FirstY
    /// and LastY. The formula bytes start at offset 12, so a 20-byte body gives 8 formula bytes.
    /// IsLoaded is then set on the record returned by cell.GetRecord().
    /// </summary>
    private void ReadArrayFormula(Cell cell, BinaryRecordReader reader)
    {
        ReadRecordData(reader);
        RangeBounds range = default(RangeBounds);
        range.FirstX = BitConverter.ToUInt16(_data, 0);
        range.LastX = BitConverter.ToUInt16(_data, 2);
        range.FirstY = _data[4];
        range.LastY = _data[5];
        byte[] formula = new byte[_recordSize - 12];
        Array.Copy(_data, 12, formula, 0, formula.Length);
        cell.SetHandle(new ShapeRecord(range, true, formula));
        cell.GetRecord().IsLoaded = true;
    }

    /// <summary>
    /// Same range layout, but the formula starts at offset 8, ShapeRecord gets false instead of
    /// true, and IsLoaded is not set.
    /// </summary>
    private void ReadSharedFormula(Cell cell, BinaryRecordReader reader)
    {
        ReadRecordData(reader);
        RangeBounds range = default(RangeBounds);
        range.FirstX = BitConverter.ToUInt16(_data, 0);
        range.LastX = BitConverter.ToUInt16(_data, 2);
        range.FirstY = _data[4];
        range.LastY = _data[5];
        byte[] formula = new byte[_recordSize - 8];
        Array.Copy(_data, 8, formula, 0, formula.Length);
        cell.SetHandle(new ShapeRecord(range, false, formula));
    }

    /// <summary>
    /// The row is at 0, a one-byte column at 2, the format at 4 and the value at 6. If byte 7 is
    /// zero the value is a boolean, and any nonzero byte means true. Otherwise the value is an
    /// error code, bound as text through ByteToText.
    /// </summary>
    private void ReadBoolErr(BinaryRecordReader reader)
    {
        ReadRecordData(reader);
        ushort row = BitConverter.ToUInt16(_data, 0);
        byte column = _data[2];
        ushort format = BitConverter.ToUInt16(_data, 4);
        byte value = _data[6];
        byte isError = _data[7];
        if (isError == 0)
        {
            Cell cell = _cells.Cells().GetOrCreateCell(row, column, false, false, false);
            cell.SetState(format);
            cell.SetBoolean(value != 0);
        }
        else
        {
            Cell cell = _cells.Cells().GetOrCreateCell(row, column, false, false, false);
            cell.SetState(format);
            cell.Bind(CodeConverter.ByteToText(value));
        }
    }

    /// <summary>
    /// Creates the cell only to carry its format; no value is bound.
    /// </summary>
    private void ReadBlank(BinaryRecordReader reader)
    {
        ReadRecordData(reader);
        ushort row = BitConverter.ToUInt16(_data, 0);
        byte column = _data[2];
        ushort format = BitConverter.ToUInt16(_data, 4);
        Cell cell = _cells.Cells().GetOrCreateCell(row, column, false, false, false);
        cell.SetState(format);
    }

    /// <summary>
    /// The row is at 0 and the first column at 2, followed by one two-byte format per cell from
    /// offset 4. The count is Length/2-3, so a 12-byte body gives 3 cells at firstColumn, +1 and
    /// +2, and its last two bytes are not read.
    /// </summary>
    private void ReadMulBlank(BinaryRecordReader reader)
    {
        ReadRecordData(reader);
        ushort row = BitConverter.ToUInt16(_data, 0);
        byte firstColumn = _data[2];
        for (int i = 0; i < _data.Length / 2 - 3; i++)
        {
            ushort format = BitConverter.ToUInt16(_data, 4 + 2 * i);
            Cell cell = _cells.Cells().GetOrCreateCell(row, firstColumn + i, false, false, false);
            cell.SetState(format);
        }
    }

    /// <summary>
    /// The value is the 8-byte double at offset 6, set through SetNumber.
    /// </summary>
    private void ReadNumber(BinaryRecordReader reader)
    {
        ReadRecordData(reader);
        ushort row = BitConverter.ToUInt16(_data, 0);
        byte column = _data[2];
        ushort format = BitConverter.ToUInt16(_data, 4);
        double value = BitConverter.ToDouble(_data, 6);
        Cell cell = _cells.Cells().GetOrCreateCell(row, column, false, false, false);
        cell.SetState(format);
        cell.SetNumber(value);
    }

    /// <summary>
    /// Decodes a 32-bit packed number. If bit 1 is set, the value is the integer rk&gt;&gt;2, and
    /// the arithmetic shift keeps the sign. If it is clear, the low two bits are zeroed and the 32
    /// bits become the high half of a double whose low half is zero. Bit 0 then divides by 100.
    /// Examples: 10 gives 2, 11 gives 0.02, 0x3FF00000 gives 1.0 and 0x3FF00001 gives 0.01.
    /// </summary>
    private void ReadRk(BinaryRecordReader reader)
    {
        ReadRecordData(reader);
        ushort row = BitConverter.ToUInt16(_data, 0);
        byte column = _data[2];
        ushort format = BitConverter.ToUInt16(_data, 4);
        int rk = BitConverter.ToInt32(_data, 6);
        double value;
        if ((rk & 2) != 0)
        {
            value = rk >> 2;
        }
        else
        {
            int bits = rk - (rk & 3);
            byte[] bytes = new byte[8];
            Array.Copy(BitConverter.GetBytes(bits), 0, bytes, 4, 4);
            value = BitConverter.ToDouble(bytes, 0);
        }
        if ((rk & 1) != 0)
        {
            value /= 100d;
        }
        Cell cell = _cells.Cells().GetOrCreateCell(row, column, false, false, false);
        cell.SetState(format);
        cell.SetNumber(value);
    }

    /// <summary>
    /// Same decoding for a run of cells. The row is at 0 and a two-byte first column at 2, followed
    /// by 6-byte entries of format and packed value from offset 4. Count (size-6)/6 means an
    /// 18-byte body holds 2 entries, and its last two bytes are not read. Values go through
    /// SetDoubleValue, not SetNumber.
    /// </summary>
    private void ReadMulRk(BinaryRecordReader reader)
    {
        ReadRecordData(reader);
        ushort row = BitConverter.ToUInt16(_data, 0);
        ushort firstColumn = BitConverter.ToUInt16(_data, 2);
        int count = (_recordSize - 6) / 6;
        for (int i = 0; i < count; i++)
        {
            ushort format = BitConverter.ToUInt16(_data, 4 + 6 * i);
            int rk = BitConverter.ToInt32(_data, 6 + 6 * i);
            double value;
            if ((rk & 2) != 0)
            {
                value = rk >> 2;
            }
            else
            {
                int bits = rk - (rk & 3);
                byte[] bytes = new byte[8];
                Array.Copy(BitConverter.GetBytes(bits), 0, bytes, 4, 4);
                value = BitConverter.ToDouble(bytes, 0);
            }
            if ((rk & 1) != 0)
            {
                value /= 100d;
            }
            Cell cell = _cells.Cells().GetOrCreateCell(row, firstColumn + i, false, false, false);
            cell.SetState(format);
            cell.SetDoubleValue(value);
        }
    }

    /// <summary>
    /// The text is not stored here. The 32-bit index at offset 6 is passed, together with the cell,
    /// to Host.ReportEntry.
    /// </summary>
    private void ReadLabelSst(BinaryRecordReader reader)
    {
        ReadRecordData(reader);
        ushort row = BitConverter.ToUInt16(_data, 0);
        byte column = _data[2];
        ushort format = BitConverter.ToUInt16(_data, 4);
        int index = BitConverter.ToInt32(_data, 6);
        Cell cell = _cells.Cells().GetOrCreateCell(row, column, false, false, false);
        cell.SetState(format);
        _cells.Host.ReportEntry(cell, index);
    }

    /// <summary>
    /// Skips the drawing body and looks one record ahead; any id other than 93 is stepped back
    /// over. An id-93 record whose byte 4 is not 5 is simply consumed. If byte 4 is 5 and the next
    /// id is 2057, the embedded substream is skipped up to and including its id-10 record. Any
    /// other next id is skipped as a single record.
    /// </summary>
    private void ReadDrawing(BinaryRecordReader reader)
    {
        _recordSize = reader.ReadUInt16(_buffer);
        reader.SkipBytes(_recordSize);
        _recordId = reader.ReadUInt16(_buffer);
        if (_recordId != 93)
        {
            reader.SkipBytes(-2);
            return;
        }
        ReadRecordData(reader);
        if (_data[4] != 5)
        {
            return;
        }
        _recordId = reader.ReadUInt16(_buffer);
        if (_recordId != 2057)
        {
            _recordSize = reader.ReadUInt16(_buffer);
            reader.SkipBytes(_recordSize);
            return;
        }
        // Skips 18 bytes past the 2057 id, treating that record as a size field plus 16 bytes of
        // body.
        reader.SkipBytes(18);
        _recordId = reader.ReadUInt16(_buffer);
        while (_recordId != 10)
        {
            _recordSize = reader.ReadUInt16(_buffer);
            reader.SkipBytes(_recordSize);
            _recordId = reader.ReadUInt16(_buffer);
        }
        reader.SkipBytes(2);
    }

    /// <summary>
    /// Skips one sheet substream without parsing it. depth counts open 2057 records, and each id 10
    /// closes one, so embedded substreams are passed over too. The method returns when depth falls
    /// back to 0, which requires the first record read to be 2057. Each id-10 record is taken as
    /// having no body.
    /// </summary>
    private void SkipSubstream(BinaryRecordReader reader)
    {
        int depth = 0;
        while (true)
        {
            _recordId = reader.ReadUInt16(_buffer);
            if (_recordId == 10)
            {
                reader.SkipBytes(2);
                depth--;
                if (depth == 0)
                {
                    return;
                }
            }
            else if (_recordId == 2057)
            {
                _recordSize = reader.ReadUInt16(_buffer);
                reader.SkipBytes(_recordSize);
                depth++;
            }
            else
            {
                _recordSize = reader.ReadUInt16(_buffer);
                reader.SkipBytes(_recordSize);
            }
        }
    }

    /// <summary>
    /// Dispatches sheet records into _cells and _sheet until id 10, whose size field is skipped.
    /// Formula records (6 and 1030) are parsed in full when options are null or IsEnabled;
    /// otherwise only the cached result is read. Unknown ids, including the substream's opening
    /// record, are skipped by their size.
    /// </summary>
    private void ReadCellRecords(BinaryRecordReader reader)
    {
        while (true)
        {
            _recordId = reader.ReadUInt16(_buffer);
            switch (_recordId)
            {
                case 6:
                case 1030:
                    if (_options == null || _options.IsEnabled)
                    {
                        ReadFormula(reader);
                    }
                    else
                    {
                        ReadFormulaValue(reader);
                    }
                    break;
                case 10:
                    reader.SkipBytes(2);
                    return;
                case 85:
                    ReadDefaultColumnWidth(reader);
                    break;
                case 125:
                    ReadColumnInfo(reader);
                    break;
                case 189:
                    ReadMulRk(reader);
                    break;
                case 190:
                    ReadMulBlank(reader);
                    break;
                case 236:
                    ReadDrawing(reader);
                    break;
                case 253:
                    ReadLabelSst(reader);
                    break;
                case 513:
                    ReadBlank(reader);
                    break;
                case 515:
                    ReadNumber(reader);
                    break;
                case 517:
                    ReadBoolErr(reader);
                    break;
                case 520:
                    ReadRow(reader);
                    break;
                case 549:
                    ReadDefaultRowHeight(reader);
                    break;
                case 574:
                    ReadWindow2(reader);
                    break;
                case 638:
                    ReadRk(reader);
                    break;
                default:
                    _recordSize = reader.ReadUInt16(_buffer);
                    reader.SkipBytes(_recordSize);
                    break;
            }
        }
    }

    /// <summary>
    /// The height is the two-byte value at offset 6, unless bit 0x80 of byte 7 is set. In that case
    /// the allocator's Zoom, cast to ushort, is used. The 32-bit flags at offset 12 are then
    /// adjusted before SetChannel.
    /// </summary>
    private void ReadRow(BinaryRecordReader reader)
    {
        ReadRecordData(reader);
        ushort row = BitConverter.ToUInt16(_data, 0);
        ushort height = (ushort)_cells.Zoom;
        if ((_data[7] & 128) == 0)
        {
            height = BitConverter.ToUInt16(_data, 6);
        }
        Track track = _cells.Cells().FindOrInsertBlock(row, false, false);
        track.SetLength(height);
        uint flags = BitConverter.ToUInt32(_data, 12);
        // A nonzero top nibble is moved down 16 bits, into bits 12 to 15, and kept with the low 28
        // bits, so 0x10000100 becomes 0x00001100.
        if ((flags & 0xF0000000u) != 0u)
        {
            flags = (flags & 0xF0000000u) >> 16 | flags & 0x0FFFFFFFu;
        }
        // If 0x100 is clear, the low nibble is cleared and 0x100 is set, so 0x00000007 becomes
        // 0x00000100.
        if ((flags & 0x100u) == 0u)
        {
            flags &= 0xFFFFFFF0u;
            flags |= 0x100u;
        }
        // If bits 16 to 27 are all zero, they receive 0xF0000; a zero height then adds 0x20.
        if ((flags & 0x0FFF0000u) == 0u)
        {
            flags |= 0xF0000u;
        }
        if (height == 0)
        {
            flags |= 32u;
        }
        track.SetChannel((int)flags);
        // OtherFlags ends up holding the largest Pitch() seen across the sheet's rows.
        if (track.Pitch() > _cells.OtherFlags())
        {
            _cells.OtherFlags(track.Pitch());
        }
    }

    /// <summary>
    /// Flags are at 0 and the height at 2. The next id is peeked and always stepped back over, and
    /// when it is 128 these values are not applied.
    /// </summary>
    private void ReadDefaultRowHeight(BinaryRecordReader reader)
    {
        ReadRecordData(reader);
        byte flags = _data[0];
        ushort height = BitConverter.ToUInt16(_data, 2);
        ushort next = reader.ReadUInt16(_buffer);
        if (next != 128)
        {
            _cells.Flags = flags;
            _cells.RowHeight = height;
        }
        reader.SkipBytes(-2);
    }

    /// <summary>
    /// A width other than 8 becomes a value for MarkZoomChanged. pixels = width*8, then the value
    /// is pixels/12 below 12 pixels and (pixels-5)/7 otherwise. Width 10 gives 80 pixels and 75/7 ≈
    /// 10.71; width 1 gives 8 pixels and 8/12 ≈ 0.67.
    /// </summary>
    private void ReadDefaultColumnWidth(BinaryRecordReader reader)
    {
        ReadRecordData(reader);
        ushort width = BitConverter.ToUInt16(_data, 0);
        if (width != 8)
        {
            int pixels = width * 8;
            double value;
            if (pixels < 12)
            {
                value = pixels / 12d;
            }
            else
            {
                value = (pixels - 5) / 7d;
            }
            _cells.MarkZoomChanged(value);
        }
        // An id-512 record right after this one is read and dropped; any other id is stepped back
        // over.
        _recordId = reader.ReadUInt16(_buffer);
        if (_recordId == 512)
        {
            ReadRecordData(reader);
            return;
        }
        reader.SkipBytes(-2);
    }

    /// <summary>
    /// Loads the same body into each column entry from first to last, stopping once a column passes
    /// 255. First 250 and last 300 touch only columns 250 to 255. LevelFlags keeps the largest
    /// GetFlagNibble() seen.
    /// </summary>
    private void ReadColumnInfo(BinaryRecordReader reader)
    {
        ReadRecordData(reader);
        ushort first = BitConverter.ToUInt16(_data, 0);
        ushort last = BitConverter.ToUInt16(_data, 2);
        for (int column = first; column <= last; column++)
        {
            if (column > 255)
            {
                return;
            }
            AttributeValue info = _cells.FormatTable().GetOrAddEntry(column);
            info.LoadFromBytes(_data);
            if (info.GetFlagNibble() > _cells.LevelFlags())
            {
                _cells.LevelFlags(info.GetFlagNibble());
            }
        }
    }

    /// <summary>
    /// The low 10 bits of the first two bytes go to SetFlags, and bit 0x08 of byte 1 also sets
    /// SheetState.Hidden. SetFirstRow takes offset 2, SetFirstColumn byte 4 and SetTabColorIndex
    /// byte 6. Bodies longer than 10 bytes carry values at offsets 10 and 12. Each nonzero one is
    /// stored in Margins2() slot 1 and slot 0 respectively, and a zero keeps what is there.
    /// </summary>
    private void ReadWindow2(BinaryRecordReader reader)
    {
        ReadRecordData(reader);
        _sheet.SetFlags((ushort)(BitConverter.ToUInt16(_data, 0) & 1023));
        if ((_data[1] & 8) != 0)
        {
            _sheet.SetTextDirection(SheetState.Hidden);
        }
        _sheet.SetFirstRow(BitConverter.ToUInt16(_data, 2));
        _sheet.SetFirstColumn(_data[4] & 255);
        _sheet.SetTabColorIndex(_data[6]);
        if (_recordSize > 10)
        {
            int zoom = BitConverter.ToUInt16(_data, 10);
            if (zoom != 0)
            {
                _sheet.Margins2()[1] = zoom;
            }
            zoom = BitConverter.ToUInt16(_data, 12);
            if (zoom != 0)
            {
                _sheet.Margins2()[0] = zoom;
            }
        }
    }

    /// <summary>
    /// Walks the sheet substreams in context order, so they must appear in the stream in the order
    /// the sheet-info records listed them. Without options every sheet loads. With options, Labels
    /// is compared case-insensitively through ToUpper and takes priority over Indices, and if
    /// neither is set all sheets load. Sheets not loaded go through SkipSubstream.
    /// </summary>
    private void ReadSheets(BinaryRecordReader reader)
    {
        for (int index = 0; index < _context.Count; index++)
        {
            bool load = true;
            if (_options != null)
            {
                load = false;
                if (_options.Labels != null)
                {
                    for (int i = 0; i < _options.Labels.Length; i++)
                    {
                        if (_context.rgm(index).SheetName().ToUpper() == _options.Labels[i].ToUpper())
                        {
                            load = true;
                            break;
                        }
                    }
                }
                else if (_options.Indices != null)
                {
                    for (int i = 0; i < _options.Indices.Length; i++)
                    {
                        if (index == _options.Indices[i])
                        {
                            load = true;
                            break;
                        }
                    }
                }
                else
                {
                    load = true;
                }
            }
            if (!load)
            {
                SkipSubstream(reader);
                continue;
            }
            // _sheet and _cells must be set before ReadCellRecords, because its readers write
            // through them.
            _sheet = _context.rgm(index);
            _cells = _sheet.Context();
            // A sheet marked Chart is switched to Worksheet, and its records up to id 10 are
            // skipped unread.
            if (_sheet.PrintMode() != BoundSheetType.Chart)
            {
                ReadCellRecords(reader);
                continue;
            }
            _sheet.SetPrintMode(BoundSheetType.Worksheet);
            _recordId = reader.ReadUInt16(_buffer);
            while (_recordId != 10)
            {
                _recordSize = reader.ReadUInt16(_buffer);
                reader.SkipBytes(_recordSize);
                _recordId = reader.ReadUInt16(_buffer);
            }
            reader.SkipBytes(2);
        }
    }

    /// <summary>
    /// Looks up the workbook stream in the compound document's root and tries a second lookup if
    /// the first returns null. If neither finds a stream, loading fails with StreamNotFound.
    /// </summary>
    internal void LoadStreamContent(CompoundDocument2 document)
    {
        MemoryStream stream = document.Root().FindStream("");
        if (stream == null)
        {
            stream = document.Root().FindStream("");
        }
        if (stream == null)
        {
            throw new CriteriaException(StatusCode.StreamNotFound, "");
        }
        ReadWorkbookStream(stream);
    }

    /// <summary>
    /// Calls rge() on the context, then reads the globals. When the options have IsLocked set it
    /// stops there, leaving the sheets unread. Otherwise it takes the first link whose IsFileLink()
    /// is true, or index 0 when there is none, and adds a klz entry for each sheet i with first and
    /// last sheet both i. It then loads the external link list from rgg(), reads the sheets and
    /// finishes with rdt.Prepare().
    /// </summary>
    private void ReadWorkbookStream(MemoryStream stream)
    {
        BinaryRecordReader reader = new BinaryRecordReader(stream);
        _context.rge();
        ReadGlobals(reader);
        if (_options != null && _options.IsLocked)
        {
            return;
        }
        int linkIndex = 0;
        if (_context.rgg() != null && _context.rgg().Count != 0)
        {
            for (int i = 0; i < _context.rgg().Count; i++)
            {
                Hyperlink3 link = _context.rgg().ahio(i);
                if (link.IsFileLink())
                {
                    linkIndex = i;
                    break;
                }
            }
        }
        for (int i = 0; i < _context.Count; i++)
        {
            _context.rgr().klz((ushort)linkIndex, (ushort)i, (ushort)i);
        }
        _context.ExternalLinkList().LoadFrom(_context.rgg());
        ReadSheets(reader);
        _context.rdt.Prepare();
    }

    /// <summary>
    /// A two-byte count is followed by 4-byte colours from offset 2. Colour i is stored at palette
    /// index i+8, so the first goes to 8 and a count of 56 fills indexes 8 to 63.
    /// </summary>
    private void ReadPalette(BinaryRecordReader reader)
    {
        ReadRecordData(reader);
        ushort count = BitConverter.ToUInt16(_data, 0);
        for (int i = 0; i < count; i++)
        {
            int color = BitConverter.ToInt32(_data, 4 * i + 2);
            _context.rgk().SetIndexedColor(color, i + 8);
        }
    }

    #endregion
}
