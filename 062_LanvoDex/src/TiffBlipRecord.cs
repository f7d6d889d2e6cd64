/*
 * Supplies the header rules and marker choices that ActionBase asks for. The criteria require int
 * id 0xF020 and a short code of either 1764 or 1765, and each marker is derived from which of
 * those two codes is in play.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class TiffBlipRecord : ActionBase
{
    public static MatchCriteria CreateDefault()
    {
        MatchCriteria criteria = new MatchCriteria();
        criteria.SetShortFlag(0);
        criteria.AddShortCode(1764);
        criteria.AddShortCode(1765);
        criteria.SetIntId(0xF020);
        return criteria;
    }

    public override MatchCriteria GetDataBuffer()
    {
        return CreateDefault();
    }

    protected override bool HasValidMarker()
    {
        return Header.Level == 1765;
    }

    protected override int GetMarkerCode()
    {
        // Level 1764 gives 17, and any other level, including 1765, gives 33.
        if (Header.Level == 1764)
            return 17;
        return 33;
    }

    protected override short GetMarkerValue()
    {
        // 1765 is chosen only when both Uid and SecondaryUid are present; otherwise the value is
        // 1764.
        if (Uid != null && SecondaryUid != null)
            return 1765;
        return 1764;
    }

    protected override void Read(BinaryReader reader)
    {
        // In this class, Read does nothing beyond this check and throws when the stream does not
        // match.
        if (!MatchCriteria.Matches(CreateDefault(), reader))
        {
            throw new Exception(PdfNamedAction.DecryptString("", 8));
        }
    }
}
