/*
 * Keeps a table's raw bytes in Data and exports them. When the inherited ᜣ check holds, Export
 * writes Data into a new memory stream and the base helper produces the output bytes, length and
 * checksum from that stream. Otherwise the base Export runs unchanged.
 */
using System;
using System.IO;

internal class PrepTableData : FontTable2
{
    public const string TableTag = "prep";

    public const string TableName = "prep";

    internal byte[] Data;

    public PrepTableData(FontFile file)
        : base(file)
    {
    }

    public PrepTableData(TableRecord record, uint offset, uint length, uint checksum)
        : base(record, offset, length, checksum)
    {
    }

    internal override void Export(out byte[] data, out uint length, out uint checksum)
    {
        if (this.ᜣ())
        {
            MemoryStream memoryStream = new MemoryStream();
            try
            {
                DataWriter writer = new DataWriter(memoryStream, true);
                // Null Data writes nothing, so the export then comes from an empty stream.
                if (this.Data != null)
                {
                    writer.ᜀ(this.Data);
                }
                base.ᜀ(writer, memoryStream, out data, out length, out checksum);
            }
            finally
            {
                if (memoryStream != null)
                {
                    ((IDisposable)memoryStream).Dispose();
                }
            }
        }
        else
        {
            base.Export(out data, out length, out checksum);
        }
    }
}
