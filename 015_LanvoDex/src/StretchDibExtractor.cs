using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
internal class StretchDibExtractor : MetafilePlayer2
{
    private byte[] dibBytes;

    public StretchDibExtractor(MetafileImage metafile)
        : base(metafile)
    {
    }

    protected override bool ProcessRecord()
    {
        GdiWmfRecordType recordType = GetRecords().aewz();
        switch (recordType)
        {
            case GdiWmfRecordType.WmfSetWindowOrg:
            case GdiWmfRecordType.WmfSetWindowExt:
                return true;
        }
        if (recordType != GdiWmfRecordType.WmfStretchDib)
        {
            return false;
        }
        GetReader().BaseStream.Position += 22L;
        int size = GetRecords().aexb() - 22;
        dibBytes = ImageFileHelper.ReadLengthPrefixedBlock(GetReader(), size);
        return false;
    }

    internal byte[] GetDibBytes()
    {
        TryCapture(default(SizeF), false);
        return dibBytes;
    }
}
