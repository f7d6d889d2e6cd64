using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

/// <summary>
/// Picture store entry: a fixed 36-byte header, an optional UTF-16 name, then the embedded picture
/// record, whose kind is chosen by the blip type held in the record instance.
/// </summary>
[CLSCompliant(false), MsoRecordsAttribute(MsoRecords.msofbtBSE)]
internal class BlipStoreEntry : EscherRecord
{
  private static MsoBlipType[] m_bitmapBlipTypes;
  private static MsoBlipType[] m_metafileBlipTypes;
  private byte m_win32BlipType;
  private byte m_macBlipType;
  private uint m_fileSize;
  private uint m_referenceCount;
  private uint m_delayOffset;
  private byte m_usage;
  private byte m_nameLength;
  private byte m_reserved1;
  private byte m_reserved2;
  private string m_name;
  private EscherRecord m_blip;
  private int m_index;
  private string m_linkPath;

  public BlipStoreEntry(EscherRecord parent)
    : base(parent)
  {
    this.m_name = string.Empty;
  }

  public BlipStoreEntry(EscherRecord parent, byte[] data, int offset)
    : base(parent, data, offset)
  {
    this.m_name = string.Empty;
  }

  [SpecialName]
  public byte Win32BlipType()
  {
    return this.m_win32BlipType;
  }

  [SpecialName]
  public void Win32BlipType(byte value)
  {
    this.m_win32BlipType = value;
  }

  [SpecialName]
  public byte MacBlipType()
  {
    return this.m_macBlipType;
  }

  [SpecialName]
  public void MacBlipType(byte value)
  {
    this.m_macBlipType = value;
  }

  [SpecialName]
  public string Name() => this.m_name;

  [SpecialName]
  public void Name(string value)
  {
    this.m_name = value;
    // Keeps the stored length in step with the name; a name longer than 255 characters wraps when
    // cast to a byte.
    this.m_nameLength = this.m_name != null ? (byte) this.m_name.Length : (byte) 0;
  }

  [SpecialName]
  public uint FileSize() => this.m_fileSize;

  [SpecialName]
  public void FileSize(uint value) => this.m_fileSize = value;

  [SpecialName]
  public uint ReferenceCount() => this.m_referenceCount;

  [SpecialName]
  public void ReferenceCount(uint value) => this.m_referenceCount = value;

  [SpecialName]
  public uint DelayOffset() => this.m_delayOffset;

  [SpecialName]
  public void DelayOffset(uint value) => this.m_delayOffset = value;

#if MELLARIO_BLIPUSAGE_UNUSED // called by no file; MsoBlipUsage is held in no rendering (BlipStoreEntry.2/.3 name it too)
  [SpecialName]
  public MsoBlipUsage Usage() => (MsoBlipUsage) this.m_usage;

  [SpecialName]
  public void Usage(MsoBlipUsage value) => this.m_usage = (byte) value;
#endif

  [SpecialName]
  public byte NameLength() => this.m_nameLength;

  [SpecialName]
  public byte Reserved1() => this.m_reserved1;

  [SpecialName]
  public byte Reserved2() => this.m_reserved2;

  [SpecialName]
  public MsoBlipType BlipType() => (MsoBlipType) this.Instance;

  [SpecialName]
  public void BlipType(MsoBlipType value) => this.Instance = (int) value;

  [SpecialName]
  public IBlipData Blip() => this.m_blip as IBlipData;

  [SpecialName]
  public void Blip(IBlipData value) => this.m_blip = value as EscherRecord;

#if MELLARIO_BLIPUSAGE_UNUSED // called by no file; no base of EscherRecord declares IsValid (the twins .2/.3 override IsPersistent/IsPresent of their own bases)
  [SpecialName]
  public override bool IsValid() => true;
#endif

  [SpecialName]
  public int Index() => this.m_index;

  [SpecialName]
  public void Index(int value) => this.m_index = value;

  [SpecialName]
  public string LinkPath() => this.m_linkPath;

  [SpecialName]
  public void LinkPath(string value) => this.m_linkPath = value;

  public override void WriteContent(Stream stream, int offset, List<int> breaks, List<List<BiffRecordRaw>> records)
  {
    // The file size and name length are reset on every write, so the name is never written and the
    // size field holds 0 until a picture is written.
    this.m_fileSize = 0U;
    this.m_nameLength = 0;
    this.m_iLength = 36;
    stream.WriteByte(this.m_win32BlipType);
    stream.WriteByte(this.m_macBlipType);
    // The 18 bytes after the two type bytes are skipped, not written, so they keep whatever the
    // stream already held there.
    stream.Position = stream.Position + 18L;
    // Remembered so the file size can be patched once the picture's real written length is known.
    long position = stream.Position;
    EscherRecord.WriteUInt32(stream, this.m_fileSize);
    EscherRecord.WriteUInt32(stream, this.m_referenceCount);
    EscherRecord.WriteUInt32(stream, this.m_delayOffset);
    stream.WriteByte(this.m_usage);
    stream.WriteByte(this.m_nameLength);
    stream.WriteByte(this.m_reserved1);
    stream.WriteByte(this.m_reserved2);
    if (this.m_nameLength > 0)
    {
      byte[] bytes = Encoding.Unicode.GetBytes(this.m_name);
      int length = bytes.Length;
      stream.Write(bytes, 0, length);
      this.m_iLength += length;
    }
    if (this.m_blip != null)
    {
      int position1 = (int) stream.Position;
      this.m_blip.WriteWithHeader(stream);
      // File size covers the whole picture record with its header; e.g. a picture written from
      // position 100 to 1124 gives 1024.
      this.m_fileSize = (uint) ((int) stream.Position - position1);
      this.m_iLength += (int) this.m_fileSize;
      int position2 = (int) stream.Position;
      // Goes back to overwrite the placeholder size, then returns to the end so later records
      // follow the picture.
      stream.Position = position;
      EscherRecord.WriteUInt32(stream, this.m_fileSize);
      stream.Position = position2;
    }
  }

  public override void WriteContent(Stream stream)
  {
    this.m_win32BlipType = (byte) stream.ReadByte();
    this.m_macBlipType = (byte) stream.ReadByte();
    stream.Position = stream.Position + 18L;
    this.m_fileSize = EscherRecord.ReadUInt32(stream);
    this.m_referenceCount = EscherRecord.ReadUInt32(stream);
    this.m_delayOffset = EscherRecord.ReadUInt32(stream);
    this.m_usage = (byte) stream.ReadByte();
    this.m_nameLength = (byte) stream.ReadByte();
    this.m_reserved1 = (byte) stream.ReadByte();
    this.m_reserved2 = (byte) stream.ReadByte();
    // Bytes consumed so far; equal to the record length only when no picture follows the header
    // and name.
    long position = 36;
    if (this.m_nameLength > 0)
    {
      // The name length is used as a byte count here, while the name setter stores a character
      // count.
      byte[] buffer = new byte[this.m_nameLength];
      stream.Read(buffer, 0, this.m_nameLength);
      this.m_name = Encoding.Unicode.GetString(buffer, 0, buffer.Length);
      position += this.m_nameLength;
    }
    // A record that ends after the header carries no picture, so the picture is cleared.
    if (position == this.m_iLength)
      this.m_blip = null;
    else if (Array.IndexOf<MsoBlipType>(BlipStoreEntry.m_bitmapBlipTypes, this.BlipType()) != -1)
      this.m_blip = (EscherRecord) new BitmapBlipRecord((EscherRecord) this, stream);
    else if (Array.IndexOf<MsoBlipType>(BlipStoreEntry.m_metafileBlipTypes, this.BlipType()) != -1)
    {
      this.m_blip = (EscherRecord) new EscherTypeNone((EscherRecord) this, stream);
    }
  }

  protected override object CloneImpl()
  {
    BlipStoreEntry clone = (BlipStoreEntry) base.CloneImpl();
    // The cloned picture is re-parented to the clone, so the two entries never share a picture
    // record.
    if (this.m_blip != null)
      clone.m_blip = (EscherRecord) this.m_blip.CloneWithParent((EscherRecord) clone);
    return clone;
  }

  public static ImageFormat GetImageFormat(MsoBlipType blipType)
  {
    switch (blipType)
    {
      case MsoBlipType.msoblipEMF:
        return ImageFormat.Emf;
      case MsoBlipType.msoblipWMF:
        return ImageFormat.Wmf;
      case MsoBlipType.msoblipDIB:
        return ImageFormat.Bmp;
      case MsoBlipType.msoblipJPEG:
        return ImageFormat.Jpeg;
      default:
        // Any type not matched above, PICT included, is reported as PNG.
        return ImageFormat.Png;
    }
  }

  static BlipStoreEntry()
  {
    BlipStoreEntry.m_bitmapBlipTypes = new MsoBlipType[]
    {
      MsoBlipType.msoblipDIB,
      MsoBlipType.msoblipPNG,
      MsoBlipType.msoblipJPEG
    };
    BlipStoreEntry.m_metafileBlipTypes = new MsoBlipType[]
    {
      MsoBlipType.msoblipEMF,
      MsoBlipType.msoblipPICT,
      MsoBlipType.msoblipWMF
    };
  }
}
