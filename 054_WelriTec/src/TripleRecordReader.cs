using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;

#pragma warning disable

internal class TripleRecordReader : RecordBase2
{
    internal TripleRecordReader() : base(6)
    {
    }

    protected override object __n5feceb66ffc86f38d952786c(System.IO.BinaryReader reader)
    {
        return new TripleRecord(reader);
    }
}
