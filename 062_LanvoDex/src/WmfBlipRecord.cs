/*
 * Keeps its base's record layout but accepts header levels 534 and 535 with its own record id;
 * level 535 marks a second UID and a 66-byte trailer, 534 a 50-byte one.
 */
using System;
using System.IO;

internal class WmfBlipRecord : EmfBlipRecord
{
    protected override bool IsValidType()
    {
        return (Header().Level() == 535);
    }

    public new static MatchCriteria CreateRecordHeader()
    {
        MatchCriteria criteria;
        criteria = new MatchCriteria();
        criteria.SetShortFlag(0);
        criteria.AddShortCode(534);
        criteria.AddShortCode(535);
        criteria.SetIntId(61467);
        return criteria;
    }

    protected override short GetRecordInstance()
    {
        if (PrimaryUid() != null && SecondaryUid() != null)
        {
            return 535;
        }
        return 534;
    }

    protected override int GetTrailerSize()
    {
        if (Header().Level() == 534)
        {
            return 50;
        }
        return 66;
    }

    protected override void ReadHeader(BinaryReader reader)
    {
        if (!(MatchCriteria.Matches(CreateRecordHeader(), reader)))
        {
            // A header that does not match this class's codes ends the read with an exception
            // before the header is parsed.
            throw new Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("", 10));
        }
    }
}
