/*
 * Holds a record's index, hidden flag, offset and level, and packs them into 8 bytes: a 16-bit
 * word with the index in bits 0 to 11 and the flag in bit 12, a 32-bit offset, and a 16-bit word
 * with the level in bits 4 to 15.
 */
using System.Web;
using System.Security;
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
 internal class PackedRecord : RecordBase
{
 private short index;
 private bool isHidden;
 private uint offset;
 private short level;

 public short GetIndex()
{
 return index;
}

 public void SetIndex(short value)
{
 index= value;
}

 public bool GetIsHidden()
{
 return isHidden;
}

 public void SetIsHidden(bool value)
{
 isHidden= value;
}

 public uint GetOffset()
{
 return offset;
}

 public void SetOffset(uint value)
{
 offset= value;
}

 public short GetLevel()
{
 return level;
}

 public void SetLevel(short value)
{
 level= value;
}

 protected override void ReadFields(BinaryReader reader)
{
 ushort a= reader.ReadUInt16();

 // A first word of 0x1005 gives index 5 and hidden true; bits 13 to 15 are dropped.
 index=(short)(a& 4095);

 isHidden=((a>> 12) & 1)== 1;
 offset= reader.ReadUInt32();

 a= reader.ReadUInt16();

 level=(short)(a>> 4);
}

 protected override void WriteFields(BinaryWriter writer)
{
 short a= index;

 // The index is not masked here, so it must stay within 0 to 4095 to keep clear of the flag bit.
 ushort a2=(ushort)(a|(isHidden? 4096: 0));
 writer.Write(a2);
 writer.Write(offset);
 // The low 4 bits are written as zero, and reading ignores them.
 writer.Write((ushort)(level<< 4));
}

}
