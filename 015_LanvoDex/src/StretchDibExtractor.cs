/*
 * Pulls the bitmap out of a metafile's StretchDIB record. Playback passes over window origin and
 * extent records and stops at any other record that is not StretchDIB. At the first StretchDIB it
 * stores the bitmap, which GetDibBytes returns, or null if none was reached.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
internal class StretchDibExtractor : MetafilePlayer2
{
    private byte[] dibBytes;

    public StretchDibExtractor(MetafileImage metafile)
        : base(metafile)
    {
    }

    protected override bool PlayNextRecord()
    {
        GdiWmfRecordType recordType = GetRecordReader().RecordType();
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
        // Skips 22 fixed bytes; the rest of the record data is the bitmap.
        GetReader().BaseStream.Position += 22L;
        int size = GetRecordReader().DataSize() - 22;
        dibBytes = ImageFileHelper.ReadLengthPrefixedBlock(GetReader(), size);
        return false;
    }

    internal byte[] GetDibBytes()
    {
        TryLoad(default(SizeF), false);
        return dibBytes;
    }
}
