/*
 * Holds one short Value, read and written through BinaryHelper.huh and followed by 12 bytes that
 * Read skips and Write fills with zeros.
 */
#region Using Directives


using System.IO;




#endregion

internal class FileHeader : RecordBase
{
    #region Fields (1)

    private short value;

    #endregion Fields (1)

    #region Protected Methods (2)

    protected override void Read(BinaryReader A_0)
    {
        Value = BinaryHelper.huh(A_0);
        // Discards the 12 trailing bytes so the stream ends past this record.
        A_0.ReadBytes(12);
    }

    protected override void Write(BinaryWriter A_0)
    {
        BinaryHelper.huh(A_0, Value);
        A_0.Write(new byte[12]);
    }

    #endregion Protected Methods (2)

    #region Internal Properties (1)

    internal short Value
    {
        get
        {
            return value;
        }

        set
        {
            this.value = value;
        }
    }

    #endregion Internal Properties (1)
}
