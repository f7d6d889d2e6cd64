/*
 * Supplies the data for a table tagged "prep", writing its byte program through a big-endian
 * writer when the table is complete. Otherwise the base class supplies the data.
 */
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;
using System.IO;


internal class PrepTable : FontTable3
{
    // Fields
    public const string TableTag = "prep";
    public const string PrepTag = "prep";
    internal byte[] program;

    // Methods
    public PrepTable(sprᴊ A_0) : base(A_0)
    {
    }

    public PrepTable(ChainLink A_0, uint A_1, uint A_2, uint A_3) : base(A_0, A_1, A_2, A_3)
    {

    }

    /// <inheritdoc />
    internal override void GetTableData(out byte[] A_0, out uint A_1, out uint A_2)
    {
        if (IsComplete)
        {
            // The program bytes go into a fresh memory stream, and WriteTable turns that stream
            // into the three out values. Both usings close before the method returns.
            using (MemoryStream stream = new MemoryStream())
            {
                using (BigEndianWriter2 stream2 = new BigEndianWriter2(stream, true))
                {
                    // A null program writes nothing, so WriteTable gets an empty stream.
                    if (this.program != null)
                    {
                        stream2.Write(this.program);
                    }
                    this.WriteTable(stream2, stream, out A_0, out A_1, out A_2);
                    return;
                }
            }
        }
        // Only an incomplete table reaches this line.
        base.GetTableData(out A_0, out A_1, out A_2);
    }
}
