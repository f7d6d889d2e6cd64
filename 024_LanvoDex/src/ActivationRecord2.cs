/*
 * Reading throws when CommandToken.srq rejects a freshly built default token paired with the
 * reader, and building a payload appends pyp()'s count to that default token's block.
 */
using System;
using LanvoDex.Annotations;

internal class ActivationRecord2 : RecordBase
{
    //Methods
    public static CommandToken CreateDefault()
    {
        // A new token is built on every call, so reading and payload building share no token
        // state.
        CommandToken token = new CommandToken();
        token.srs((short)0);
        token.srs(61720);
        return token;
    }//next

    protected override void ReadFrom (System.IO.BinaryReader A_0)
    {
        int I = 3;
        if (!CommandToken.srq(CreateDefault(), A_0))
        {
            throw new Exception (Pdf3DActivation.b ("", I));
        }//end if
    }//next

    protected override FormatBlock BuildPayload ()
    {
        FormatBlock block = CreateDefault().srs();
        // The count is narrowed to short, so it is written unchanged only while it fits that
        // range.
        block.eqn((short)pyp().Count);
        return block;
    }//next

    protected override RecordBase2 CreateBody()
    {
        return new DefaultRecordBody();
    }//next

}//end class
