/*
 * Reads and writes a record as a header, a version number and four RecordEntry parts, in one fixed
 * order. Serialize must write the parts in the same order that Deserialize reads them.
 */
using System;
using System.IO;

internal class DataRecord : RecordBase
{
    internal RecordHeader Header { get; set; }

    internal int Version { get; set; }

    internal RecordEntry Main { get; set; }

    internal RecordEntry Alternate { get; set; }

    internal RecordEntry Extra { get; set; }

    internal RecordEntry Backup { get; set; }

    /// <summary>
    /// Replaces all six properties, each reading its bytes from A_0 in turn, so the stream layout
    /// is Header, Version, Main, Alternate, Extra, Backup.
    /// </summary>
    protected override void Deserialize(BinaryReader A_0)
    {
        Header = new RecordHeader();
        Header.__n5feceb66ffc86f38d952786c(A_0);
        Version = BinaryIO.iec(A_0);
        Main = new RecordEntry();
        Main.__n5feceb66ffc86f38d952786c(A_0);
        Alternate = new RecordEntry();
        Alternate.__n5feceb66ffc86f38d952786c(A_0);
        Extra = new RecordEntry();
        Extra.__n5feceb66ffc86f38d952786c(A_0);
        Backup = new RecordEntry();
        Backup.__n5feceb66ffc86f38d952786c(A_0);
    }

    /// <summary>
    /// Header and all four entries must be non-null here, since each is called directly.
    /// </summary>
    protected override void Serialize(BinaryWriter A_0)
    {
        Header.__n06de973bb45531d52cdbd483(A_0);
        BinaryIO.iea(A_0, Version);
        Main.__n06de973bb45531d52cdbd483(A_0);
        Alternate.__n06de973bb45531d52cdbd483(A_0);
        Extra.__n06de973bb45531d52cdbd483(A_0);
        Backup.__n06de973bb45531d52cdbd483(A_0);
    }
}
