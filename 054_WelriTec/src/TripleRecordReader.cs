/*
 * A sized item list that passes 6 to its base and builds each item as a TripleRecord read from the
 * reader.
 */
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;

#pragma warning disable

internal class TripleRecordReader : SizedItemList
{
    internal TripleRecordReader() : base(6)
    {
    }

    protected override object ReadItem(System.IO.BinaryReader reader)
    {
        return new TripleRecord(reader);
    }
}
