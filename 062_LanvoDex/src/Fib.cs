/*
 * Reads and writes three sub-records in one fixed order: fibRgW97, fibRgLw, then markedRecord.
 */
using System.IO;

internal class Fib : FileRecord
{
	#region Fields: Private

    private FibRgW97 fibRgW97 = new FibRgW97();
    private FibRgLw fibRgLw = new FibRgLw();
    private MarkedRecord markedRecord = new MarkedRecord();

    #endregion

    #region Constructor: Public

    public Fib()
	{
	}

	#endregion

	#region Methods: Protected

    protected override void ReadContent(BinaryReader reader)
    {
        // WriteContent uses the same order, so a read stream writes back in the same layout.
        fibRgW97.Read(reader);
        fibRgLw.Read(reader);
        markedRecord.Read(reader);
    }

	protected override void WriteContent(BinaryWriter writer)
    {
        fibRgW97.Write(writer);
        fibRgLw.Write(writer);
        markedRecord.Write(writer);
    }

	#endregion
}
