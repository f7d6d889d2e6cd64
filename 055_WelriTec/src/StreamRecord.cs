/*
 * Abstract base for records carrying an int type and a bool flag set at construction; the type can
 * change later, the flag cannot, and subclasses supply Stream writing and cloning.
 */
using System.IO;

internal abstract class StreamRecord : aa
{
  private int recordType;
  private bool flag;

  internal abstract void WriteTo(Stream stream);

  internal abstract StreamRecord Clone();

  internal int GetRecordType()
  {
    return this.recordType;
  }

  internal void SetRecordType(int value)
  {
    this.recordType = value;
  }

  internal bool GetFlag()
  {
    return this.flag;
  }

  internal StreamRecord(int recordType, bool flag)
  {
    this.recordType = recordType;
    this.flag = flag;
  }
}
