/*
 * Keeps its base's record layout but accepts header levels 1346 for one UID and 1347 for two, with
 * its own record id, changing only the level tests, the instance chosen for writing and the
 * trailer sizes.
 */
using System;
using System.IO;

internal class PictBlipRecord : EmfBlipRecord
{
    /// <summary>
    /// This hides rather than overrides the base method, so only calls made through PictBlipRecord,
    /// such as ReadHeader below, use these codes.
    /// </summary>
    public new static MatchCriteria CreateRecordHeader()
    {
        MatchCriteria criteria;
        criteria = new MatchCriteria();
        criteria.SetShortFlag(0);
        criteria.AddShortCode(1346);
        criteria.AddShortCode(1347);
        criteria.SetIntId(61468);
        return criteria;
    }

    protected override bool IsValidType()
    {
        return (Header().Level() == 1347);
    }

    protected override short GetRecordInstance()
    {
        if (PrimaryUid() != null && SecondaryUid() != null)
        {
            return 1347;
        }
        return 1346;
    }

    protected override int GetTrailerSize()
    {
        if (Header().Level() == 1346)
        {
            return 50;
        }
        return 66;
    }

    protected override void ReadHeader(BinaryReader reader)
    {
        if (!(MatchCriteria.Matches(CreateRecordHeader(), reader)))
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1));
        }
    }
}
