/*
 * Recognises the record type code at the start of a stream and dispatches on it. PeekIsKnownKind
 * tests the code against nine accepted values, ReadAction returns that kind's KeyCollection2
 * template, and AddByCode sets Child to a new record of the matching class. Both static methods
 * read a ByteBuffer6 header and then step the stream back 8 bytes, so whatever parses the record
 * next can read the header again. The same nine codes appear in all three methods, so adding a
 * kind means changing every list.
 */
using System;
using System.IO;

internal class BlipRecord : ParentRecord
{
    internal static bool PeekIsKnownKind(BinaryReader reader)
    {
        ByteBuffer6 header = new ByteBuffer6();
        header.Read(reader);
        int kind = header.GetRecordType();
        // Codes 61469 and 61482 are both accepted here, and both map to TableDirectory in the two
        // methods below.
        bool result = kind == 61447
            || kind == 61466
            || kind == 61467
            || kind == 61468
            || kind == 61469
            || kind == 61470
            || kind == 61471
            || kind == 61481
            || kind == 61482;
        reader.BaseStream.Position -= 8L;
        return result;
    }

    public static KeyCollection2 ReadAction(BinaryReader reader)
    {
        ByteBuffer6 header = new ByteBuffer6();
        header.Read(reader);
        reader.BaseStream.Position -= 8L;
        int kind = header.GetRecordType();
        switch (kind)
        {
            case 61447:
                return ShapeRecord.CreateDefaultHeader();
            case 61466:
                return ExtendedRecord3.CreateBuilder();
            case 61467:
                return VariantRecordA.CreateBuilder3();
            case 61468:
                return VariantRecordB.CreateBuilder2();
            case 61469:
                return TableDirectory.CreateDefaultTags();
            case 61470:
                return MarkerRecord.CreateMarker();
            case 61471:
                return SubmitFormAction.CreateKey();
            case 61481:
                return ResultRecord.CreateHeader();
            case 61482:
                return TableDirectory.CreateDefaultTags();
            // An unlisted code does not throw here: it gets a template with -1 in each of its four
            // fields.
            default:
                KeyCollection2 unknown = new KeyCollection2();
                unknown.SetShort(-1);
                unknown.SetLong(-1L);
                unknown.SetInt(-1);
                unknown.SetAltShort(-1);
                return unknown;
        }
    }

    /// <summary>
    /// Any code outside the nine listed ones throws, unlike ReadAction's -1 fallback, so only codes
    /// that PeekIsKnownKind accepts get a Child.
    /// </summary>
    protected override void AddByCode(int code)
    {
        switch (code)
        {
            case 61447:
                Child = new ShapeRecord();
                return;
            case 61466:
                Child = new ExtendedRecord3();
                return;
            case 61467:
                Child = new VariantRecordA();
                return;
            case 61468:
                Child = new VariantRecordB();
                return;
            case 61469:
                Child = new TableDirectory();
                return;
            case 61470:
                Child = new MarkerRecord();
                return;
            case 61471:
                Child = new SubmitFormAction();
                return;
            case 61481:
                Child = new ResultRecord();
                return;
            case 61482:
                Child = new TableDirectory();
                return;
            default:
                throw new Exception("");
        }
    }

    public BlipRecord()
    {
    }
}
