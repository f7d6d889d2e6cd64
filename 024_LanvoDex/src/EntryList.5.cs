/*
 * Serializes a list whose values are stored as longs through BinaryHelper and whose entries are
 * Node objects, each kept in a slot of fixed minimum width; FindEntry pairs the Entries and
 * Children lists by position.
 */
using System.Web;
using System.Security;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Xml.Schema;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO.Compression;
using System.Resources;
using System.Data.SqlTypes;
 internal class EntryList : SerialEntry
{
 public EntryList(long value): base (value)
{
 ibl(26L);
}

 public EntryList(): base ()
{
 ibl(26L);
}

 internal ArrayList Entries()
{
 return ibg;
}

 internal ArrayList Children()
{
 return ibi;
}

 protected override object ReadValue(BinaryReader reader)
{
 return BinaryHelper.icy(reader);
}

 protected override object ReadEntry(BinaryReader reader)
{
 Node node= new Node();
 long position= reader.BaseStream.Position;
 node.__n5feceb66ffc86f38d952786c(reader);
 // Seeking from the start position rather than past what Node consumed gives every entry the width
 // ibk() returns; start 100 and width 22 puts the next entry at 122.
 reader.BaseStream.Position= position+ ibk();

 return node;
}

 protected override void WriteValue(BinaryWriter writer, object value)
{
 BinaryHelper.icx(writer,(long)value);
}

 protected override void WriteEntry(BinaryWriter writer, object value)
{
 long position= writer.BaseStream.Position;
 Node a= (Node)value;
 a.__n06de973bb45531d52cdbd483(writer);
 long written= writer.BaseStream.Position-position;
 // Short entries are zero-padded to 22 bytes, so 15 written bytes get 7 padding bytes; longer
 // output is not trimmed.
 if (written< 22L)
{
 writer.Write(new byte[22L- written]);
}
}

 internal Node FindEntry(long id)
{
 int num=-1;
 // The first matching id wins, and each item in Entries must be a boxed long for the cast; the
 // found index selects from Children, so both lists must stay aligned; no match returns null.
 for (int i=0;
i< ibg.Count;
i++){
 if ((long)ibg[i]== id)
{
 num= i;
 break;
}
}
 if (num!=-1)
{
 return Children()[num]as Node;
}
 return null;
}

}
