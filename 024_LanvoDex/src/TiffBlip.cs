/*
 * Describes a picture record with version 0 and record type 61472 whose instance is either 1764 or
 * 1765. The instance decides whether a second UID is present and how large the header part is.
 * GetVersionCode picks the instance based on whether both UIDs are set.
 */
using System;
using System.IO;

internal class TiffBlip : BlipRecord
{
    public static HeaderTemplate CreateTiffHeader()
    {
        HeaderTemplate template = new HeaderTemplate();
        template.SetVersion(0);
        template.AddInstance((short)1764);
        template.AddInstance((short)1765);
        template.SetRecordType(61472);
        return template;
    }
    public override HeaderTemplate CreateHeader()
    {
        return TiffBlip.CreateTiffHeader();
    }
    protected override bool HasSecondUid()
    {
        return this.GetHeader().GetInstance() == 1765;
    }
    protected override int GetHeaderSize()
    {
        // Instance 1764 gives 17 bytes; any other instance gives 33, which is 16 bytes more.
        if (this.GetHeader().GetInstance() != 1764)
        {
            return 33;
        }
        return 17;
    }
    protected override short GetVersionCode()
    {
        // 1765 is chosen only when both UIDs are non-null; otherwise the result is 1764.
        return (short)((this.GetUid1() == null || this.GetUid2() == null) ? 1764 : 1765);
    }
    protected override void ReadBody(BinaryReader reader)
    {
        if (!HeaderTemplate.Matches(TiffBlip.CreateTiffHeader(), reader))
        {
            throw new Exception("'OfficeArtBlipTIFF' structure is not valid");
        }
    }
}
