/*
 * A marker record whose code and size switch between two variants, 1764 and 1765.
 */
using System;
using System.IO;

internal class TrailerRecord : ValueRecord
{
    public static CommandToken BuildMarker()
    {
        CommandToken token = new CommandToken();
        token.srs((short)0);
        token.srp(1764);
        token.srp(1765);
        token.srs(61472);
        return token;
    }

    public override CommandToken CreateRecord()
    {
        return BuildMarker();
    }

    protected override bool __na4ecdd704d258aa841bb3f9a()
    {
        // Returns true only when dcs().eqn() is 1765.
        return dcs().eqn() == 1765;
    }

    protected override int GetSize()
    {
        // Any code other than 1764 gets size 33, and 1764 gets 17.
        if (dcs().eqn() != 1764)
        {
            return 33;
        }
        return 17;
    }

    protected override short GetCode()
    {
        // Code 1765 is chosen only when both dco() and dcq() return non-null values; otherwise the
        // code is 1764.
        if (dco() != null && dcq() != null)
        {
            return 1765;
        }
        return 1764;
    }

    protected override void Deserialize(BinaryReader reader)
    {
        int keyIndex = 1;
        // Deserialize only checks the marker and reads no further fields. A mismatch throws.
        if (!CommandToken.srq(BuildMarker(), reader))
        {
            throw new System.Exception(LanvoDex.Annotations.Pdf3DActivation.b("", keyIndex));
        }
    }

    public TrailerRecord()
    {
    }
}
