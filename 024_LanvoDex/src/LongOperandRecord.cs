/*
 * Reads and writes a record laid out as a marker byte of 2, a 64-bit number, then an EntryTable's
 * own bytes, with Read and Write using the same order.
 */
using System;
using System.IO;

internal class LongOperandRecord : RecordBase2
  {
  private long number;
  private EntryTable value;

  [System.Runtime.CompilerServices.SpecialName]
  internal long GetNumber() {return this.number;}
  [System.Runtime.CompilerServices.SpecialName]
  internal void SetNumber(long number) {this.number = number;}
  [System.Runtime.CompilerServices.SpecialName]
  internal EntryTable GetValue() {return this.value;}
  [System.Runtime.CompilerServices.SpecialName]
  internal void SetValue(EntryTable value) {this.value = value;}
  public LongOperandRecord()
  {
    this.value = new EntryTable();
	}

  protected override void Read(BinaryReader reader)
  {
    int marker = reader.ReadByte();
    // Any marker other than 2 stops the read right after that byte.
    if (marker != 2)
    {
      throw new Exception("");
    }
    this.SetNumber(BinaryHelper.ReadInt64(reader));
    // The table is rebuilt from the number just read, so the number has to be stored before the
    // table reads its contents.
    this.SetValue(new EntryTable(this.GetNumber()));
    this.GetValue().ReadFrom(reader);
	}

  protected override void Write(BinaryWriter writer)
  {
    // With a null table nothing is written, not even the marker.
    if (this.GetValue() == null)
      {
      throw new Exception("");
      }
    writer.Write((byte) 2);
    BinaryHelper.Write(writer, this.GetNumber());
    this.GetValue().WriteTo(writer);
	}
  }
