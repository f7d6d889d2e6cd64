/*
 * Recognizes and creates the picture records that can sit inside a blip store container, choosing
 * each by the record type in its 8-byte record header. IsBlipRecord looks at the next header to
 * test whether it is one of the accepted types. ReadBlip looks the same way and returns the header
 * template to check that record against. CreateChildForType adds a matching child object. All
 * three methods accept the same nine record types.
 */
using System;
using System.IO;

internal class BlipStoreContainer : ChildContainerBase
{
    internal static bool IsBlipRecord(BinaryReader reader)
    {
        OfficeArtRecordHeader header = new OfficeArtRecordHeader();
        header.Read(reader);
        bool isBlip = header.GetRecordType() == 61447 || header.GetRecordType() == 61466 || header.GetRecordType() == 61467 || header.GetRecordType() == 61468 || header.GetRecordType() == 61469 || header.GetRecordType() == 61470 || header.GetRecordType() == 61471 || header.GetRecordType() == 61481 || header.GetRecordType() == 61482;
        // Reading the header moves the stream forward, so stepping back 8 bytes leaves the reader
        // where it started and the caller can read the record itself. This relies on the header
        // taking exactly 8 bytes.
        reader.BaseStream.Position -= 8L;
        return isBlip;
    }
    public static HeaderTemplate ReadBlip(System.IO.BinaryReader reader)
    {
        OfficeArtRecordHeader header = new OfficeArtRecordHeader();
        header.Read(reader);
        // The stream is stepped back before the switch for the same reason as in IsBlipRecord,
        // because only the type is needed here.
        reader.BaseStream.Position -= 8L;
        switch (header.GetRecordType())
        {
            case 61481:
                return TiffBlip.CreateTiffHeader();
            case 61482:
                return BlipRecord.CreateBlipHeader();
            case 61466:
                return BlipMetafileRecord.CreateEmfHeader();
            case 61467:
                return BlipWmfRecord.CreateWmfHeader();
            case 61468:
                return BlipPictRecord.CreatePictHeader();
            case 61469:
                return BlipRecord.CreateBlipHeader();
            case 61470:
                return PngBlip.CreatePngHeader();
            case 61471:
                return DibBlip.CreateDibHeader();
            case 61447:
                return BlipStoreEntry.CreateEntryHeader();
        }
        // An unknown type gets a template with every field set to -1 instead of null.
        HeaderTemplate template = new HeaderTemplate();
        template.SetInstance((short)(-1));
        template.SetLength(-1L);
        template.SetRecordType(-1);
        template.SetVersion(-1);
        return template;
    }
    protected override void CreateChildForType(int recordType)
    {
        switch (recordType)
        {
            case 61481:
                AddChild(new TiffBlip());
                return;
            case 61482:
                AddChild(new BlipRecord());
                return;
            case 61466:
                AddChild(new BlipMetafileRecord());
                return;
            case 61467:
                AddChild(new BlipWmfRecord());
                return;
            case 61468:
                AddChild(new BlipPictRecord());
                return;
            case 61469:
                AddChild(new BlipRecord());
                return;
            case 61470:
                AddChild(new PngBlip());
                return;
            case 61471:
                AddChild(new DibBlip());
                return;
            case 61447:
                AddChild(new BlipStoreEntry());
                return;
        }
        // Any other type ends the read with an exception, so an unknown record inside this
        // container is not skipped.
        throw new Exception("'OfficeArtBStoreContainerFileBlock' structure is not valid");
    }
}
