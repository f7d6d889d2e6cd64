/*
 * Defines a record whose signature lists short codes 1760 and 1761 under id 61470. It treats
 * header level 1761 as the valid version and chooses the kind to write from which data parts are
 * present.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class VersionedRecord : ActionBase
{
    public static MatchCriteria CreateSignature()
    {
        MatchCriteria result = new MatchCriteria();
        result.SetShortFlag(0);
        result.AddShortCode((short)1760);
        result.AddShortCode((short)1761);
        result.SetIntId(61470);
        return result;
    }

    public override MatchCriteria GetSignature()
    {
        return VersionedRecord.CreateSignature();
    }

    protected override bool IsVersionValid()
    {
        return base.GetHeader().Level() == 1761;
    }

    protected override int GetErrorCode()
    {
        // Level 1760 maps to error code 17; any other level, 1761 included, maps to 33.
        if (base.GetHeader().Level() != 1760)
        {
            return 33;
        }
        return 17;
    }

    protected override short ResolveKind()
    {
        // Kind 1761 is chosen only when both the standard and the extended parts are non-null; in
        // every other case the kind is 1760.
        if (this.GetStandard() == null)
        {
            return 1760;
        }
        if (this.GetExtended() != null)
        {
            return 1761;
        }
        return 1760;
    }

    protected override void ReadRecord(BinaryReader A_0)
    {
        // Throws when the stream does not match the signature; nothing else is read here.
        if (!MatchCriteria.Matches(VersionedRecord.CreateSignature(), A_0))
        {
            throw new Exception(PdfNamedAction.DecryptString("", 18));
        }
    }
}
