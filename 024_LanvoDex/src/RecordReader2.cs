/// <summary>
/// Recognises nine record type codes in one family and turns each into either a header block or a
/// record object. ReadRecord and PeekFlag both read an 8-byte RecordHeader2 and then rewind 8
/// bytes. The stream is left where it was, so the full record can be read afterwards. All three
/// switches list the same codes, so adding a type means updating each of them.
/// </summary>
internal class RecordReader2 : ReaderBase
{
public static ByteBlock2 ReadRecord(System.IO.BinaryReader reader)
    {
        RecordHeader2 header=new RecordHeader2();
        header.Read(reader);
        // Rewinding 8 bytes undoes the header read, so the caller still sees the record from its
        // first byte.
        reader.BaseStream.Position-=8;
        switch (header.Offset)
        {
        case 61447:
            {
            return NameRecord.CreateHeader();
            }
        case 61466:
            {
            return CompactRecordC.CreateHeader();
            }
        case 61467:
            {
            return CompactRecordA.CreateHeader();
            }
        case 61468:
            {
            return CompactRecordB.CreateHeader();
            }
        // Codes 61469 and 61482 both map to ActionBase5, here and in DispatchRecord.
        case 61469:
            {
            return ActionBase5.CreateHeader();
            }
        case 61470:
            {
            return ObjectHeader.BuildHeader();
            }
        case 61471:
            {
            return StateTransitionAction.Create();
            }
        case 61481:
            {
            return LabelRecord.CreateHeader();
            }
        case 61482:
            {
            return ActionBase5.CreateHeader();
            }
        // An unknown code does not throw here. Instead it returns a block with flags, size,
        // instance and kind all set to -1, which callers can test for.
        default:
            {
            ByteBlock2 block=new ByteBlock2();
            block.SetFlags((System.Int16)(-1));
            block.SetSize(-1L);
            block.SetInstance(-1);
            block.SetKind(-1);
            return block;
            }
        }
    }
/// <summary>
/// Unlike ReadRecord, an unrecognised type here is an error, so callers should first check the
/// code, for example with PeekFlag.
/// </summary>
protected override void DispatchRecord(System.Int32 recordType)
    {
        switch (recordType)
        {
        case 61447:
            {
            AddRecord(new NameRecord());
            return;
            }
        case 61466:
            {
            AddRecord(new CompactRecordC());
            return;
            }
        case 61467:
            {
            AddRecord(new CompactRecordA());
            return;
            }
        case 61468:
            {
            AddRecord(new CompactRecordB());
            return;
            }
        case 61469:
            {
            AddRecord(new ActionBase5());
            return;
            }
        case 61470:
            {
            AddRecord(new ObjectHeader());
            return;
            }
        case 61471:
            {
            AddRecord(new StateTransitionAction());
            return;
            }
        case 61481:
            {
            AddRecord(new LabelRecord());
            return;
            }
        case 61482:
            {
            AddRecord(new ActionBase5());
            return;
            }
        default:
            {
            throw new System.Exception("");
            }
        }
    }
/// <summary>
/// Answers whether the next record belongs to this family without using up any input. It returns
/// true for exactly the nine codes that ReadRecord and DispatchRecord handle.
/// </summary>
internal static System.Boolean PeekFlag(System.IO.BinaryReader reader)
    {
        RecordHeader2 header=new RecordHeader2();
        header.Read(reader);
        System.Int32 @int=header.Offset;
        reader.BaseStream.Position-=8;
        switch (@int)
        {
        case 61447:
        case 61466:
        case 61467:
        case 61468:
        case 61469:
        case 61470:
        case 61471:
        case 61481:
        case 61482:
            {
            return true;
            }
        default:
            {
            return false;
            }
        }
    }
}
