/*
 * Decides how to handle a picture record by peeking at its header's Extent without consuming the
 * header. PeekTag reports whether Extent is one of nine listed type codes. ReadAction returns the
 * match criteria of the record class for that code, and SetKind creates an instance of that class
 * as Inner. The three switches list the same codes, so a new code has to be added to each of them.
 */
using System;
using System.IO;
using LanvoDex.Actions;

/// <summary>
/// Wraps a picture record and picks its concrete type from the record type.
/// </summary>
internal class BlipWrapper : TypedWrapper
{
    /// <summary>
    /// Checks whether the next record is a picture record. The stream position is restored.
    /// </summary>
    internal static bool PeekTag(BinaryReader reader)
    {
        RecordHeader header = new RecordHeader();
        header.ReadFrom(reader);
        int type = header.Extent;
        bool result = type == 0xF007
            || type == 0xF01A
            || type == 0xF01B
            || type == 0xF01C
            || type == 0xF01D
            || type == 0xF01E
            || type == 0xF01F
            || type == 0xF029
            || type == 0xF02A;
        // Moves back over the 8 bytes just read so the following reader sees the header again.
        reader.BaseStream.Position -= 8L;
        return result;
    }

    public static MatchCriteria ReadAction(BinaryReader reader)
    {
        RecordHeader header = new RecordHeader();
        header.ReadFrom(reader);
        reader.BaseStream.Position -= 8L;

        // 0xF01D and 0xF02A both lead to ActionBase; each other listed code has its own class.
        switch (header.Extent)
        {
            case 0xF007:
                return BlipStoreEntry.CreateHeader();
            case 0xF01A:
                return EmfBlipRecord.CreateRecordHeader();
            case 0xF01B:
                return WmfBlipRecord.CreateRecordHeader();
            case 0xF01C:
                return PictBlipRecord.CreateRecordHeader();
            case 0xF01D:
                return ActionBase.CreateRecordHeader();
            case 0xF01E:
                return VersionedRecord.CreateSignature();
            case 0xF01F:
                return DibBlipRecord.CreateRecordHeader();
            case 0xF029:
                return TiffBlipRecord.CreateDefault();
            case 0xF02A:
                return ActionBase.CreateRecordHeader();
        }

        // A type code outside the list yields criteria whose short code, long id, int id and short
        // flag are all -1.
        MatchCriteria criteria = new MatchCriteria();
        criteria.SetShortCode(-1);
        criteria.SetLongId(-1);
        criteria.SetIntId(-1);
        criteria.SetShortFlag(-1);
        return criteria;
    }

    protected override void SetKind(int kind)
    {
        switch (kind)
        {
            case 0xF007:
                Inner = new BlipStoreEntry();
                return;
            case 0xF01A:
                Inner = new EmfBlipRecord();
                return;
            case 0xF01B:
                Inner = new WmfBlipRecord();
                return;
            case 0xF01C:
                Inner = new PictBlipRecord();
                return;
            case 0xF01D:
                Inner = new ActionBase();
                return;
            case 0xF01E:
                Inner = new VersionedRecord();
                return;
            case 0xF01F:
                Inner = new DibBlipRecord();
                return;
            case 0xF029:
                Inner = new TiffBlipRecord();
                return;
            case 0xF02A:
                Inner = new ActionBase();
                return;
        }
        // Reached only for a code outside the nine handled above, in which case Inner is left as
        // it was.
        throw new Exception(PdfNamedAction.DecryptString("", 18));
    }
}
