/*
 * Models a drawing shape record, tagged msofbtSp, whose content is a 4-byte shape id followed by a
 * 32-bit flag word. Twelve booleans map to bits 0 through 11 of that word. The four-argument
 * WriteContent first packs the booleans into flagBits and then writes the id and the flags. The
 * one-argument WriteContent reads the id and the flags from the stream and unpacks the same twelve
 * bits. Both paths use the same bit positions, so a value that is read and then written keeps its
 * flags, and the stored size is fixed at 8 bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[MsoRecordType(MellaRio.Core.Parser.Biff_Records.MsoDrawing.MsoRecords.msofbtSp)]
[CLSCompliant(false)]
internal class ShapeRecord3 : MsoRecordBase
{
  private int shapeId = 0;
  /// <summary>
  /// Also supplies every bit that the twelve booleans do not cover when a new record is written.
  /// </summary>
  private uint flagBits = 10752;
  private bool isGroup = false;
  private bool isChild = false;
  private bool isPatriarch = false;
  private bool isDeleted = false;
  private bool isOleShape = false;
  private bool hasMaster = false;
  private bool isFlipHorizontal = false;
  private bool isFlipVertical = false;
  private bool isConnector = false;
  private bool hasAnchor = false;
  private bool isBackground = false;
  private bool hasSpt = false;

  public int ShapeId
  {
    get
    {
      return this.shapeId;
    }
    set
    {
      this.shapeId = value;
    }
  }

  /// <summary>
  /// Returns the word as it was last read or packed; setting a boolean property does not change it
  /// until the next write.
  /// </summary>
  public uint FlagBits
  {
    get
    {
      return this.flagBits;
    }
  }

  public bool IsGroup
  {
    get
    {
      return this.isGroup;
    }
    set
    {
      this.isGroup = value;
    }
  }

  public bool IsChild
  {
    get
    {
      return this.isChild;
    }
    set
    {
      this.isChild = value;
    }
  }

  public bool IsPatriarch
  {
    get
    {
      return this.isPatriarch;
    }
    set
    {
      this.isPatriarch = value;
    }
  }

  public bool IsDeleted
  {
    get
    {
      return this.isDeleted;
    }
    set
    {
      this.isDeleted = value;
    }
  }

  public bool IsOleShape
  {
    get
    {
      return this.isOleShape;
    }
    set
    {
      this.isOleShape = value;
    }
  }

  public bool HasMaster
  {
    get
    {
      return this.hasMaster;
    }
    set
    {
      this.hasMaster = value;
    }
  }

  public bool IsFlipHorizontal
  {
    get
    {
      return this.isFlipHorizontal;
    }
    set
    {
      this.isFlipHorizontal = value;
    }
  }

  public bool IsFlipVertical
  {
    get
    {
      return this.isFlipVertical;
    }
    set
    {
      this.isFlipVertical = value;
    }
  }

  public bool IsConnector
  {
    get
    {
      return this.isConnector;
    }
    set
    {
      this.isConnector = value;
    }
  }

  public bool HasAnchor
  {
    get
    {
      return this.hasAnchor;
    }
    set
    {
      this.hasAnchor = value;
    }
  }

  public bool IsBackground
  {
    get
    {
      return this.isBackground;
    }
    set
    {
      this.isBackground = value;
    }
  }

  public bool HasSpt
  {
    get
    {
      return this.hasSpt;
    }
    set
    {
      this.hasSpt = value;
    }
  }

  public ShapeRecord3(MsoRecordBase parent)
    : base(parent)
  {
    // Only this constructor sets Version; the one that takes data leaves all setup to the base
    // class.
    this.Version = 2;
  }

  public ShapeRecord3(MsoRecordBase parent, byte[] data, int offset)
    : base(parent, data, offset)
  {
  }

  public override void WriteContent(Stream stream, int offset, List<int> breaks, List<List<BiffRecordRaw>> records)
  {
    MsoRecordBase.dth(stream, (uint) this.shapeId);
    // Bits are packed before the flag word goes to the stream, so the written word reflects the
    // current booleans.
    BiffRecordRaw.SetBitInVar(ref this.flagBits, this.isGroup, 0);
    BiffRecordRaw.SetBitInVar(ref this.flagBits, this.isChild, 1);
    BiffRecordRaw.SetBitInVar(ref this.flagBits, this.isPatriarch, 2);
    BiffRecordRaw.SetBitInVar(ref this.flagBits, this.isDeleted, 3);
    BiffRecordRaw.SetBitInVar(ref this.flagBits, this.isOleShape, 4);
    BiffRecordRaw.SetBitInVar(ref this.flagBits, this.hasMaster, 5);
    BiffRecordRaw.SetBitInVar(ref this.flagBits, this.isFlipHorizontal, 6);
    BiffRecordRaw.SetBitInVar(ref this.flagBits, this.isFlipVertical, 7);
    BiffRecordRaw.SetBitInVar(ref this.flagBits, this.isConnector, 8);
    BiffRecordRaw.SetBitInVar(ref this.flagBits, this.hasAnchor, 9);
    BiffRecordRaw.SetBitInVar(ref this.flagBits, this.isBackground, 10);
    BiffRecordRaw.SetBitInVar(ref this.flagBits, this.hasSpt, 11);
    MsoRecordBase.dth(stream, this.flagBits);
    // The content length is the two 4-byte fields, which agrees with GetStoreSize.
    this.m_iLength = 8;
  }

  public override void WriteContent(Stream stream)
  {
    // This overload reads in the same order the other one writes: the id first, then the flag
    // word.
    this.shapeId = MsoRecordBase.dtk(stream);
    this.flagBits = MsoRecordBase.dtl(stream);
    // Each flag is taken from the same bit position its packing line uses, from 0 for IsGroup to
    // 11 for HasSpt.
    this.isGroup = BiffRecordRaw.GetBitFromVar(this.flagBits, 0);
    this.isChild = BiffRecordRaw.GetBitFromVar(this.flagBits, 1);
    this.isPatriarch = BiffRecordRaw.GetBitFromVar(this.flagBits, 2);
    this.isDeleted = BiffRecordRaw.GetBitFromVar(this.flagBits, 3);
    this.isOleShape = BiffRecordRaw.GetBitFromVar(this.flagBits, 4);
    this.hasMaster = BiffRecordRaw.GetBitFromVar(this.flagBits, 5);
    this.isFlipHorizontal = BiffRecordRaw.GetBitFromVar(this.flagBits, 6);
    this.isFlipVertical = BiffRecordRaw.GetBitFromVar(this.flagBits, 7);
    this.isConnector = BiffRecordRaw.GetBitFromVar(this.flagBits, 8);
    this.hasAnchor = BiffRecordRaw.GetBitFromVar(this.flagBits, 9);
    this.isBackground = BiffRecordRaw.GetBitFromVar(this.flagBits, 10);
    this.hasSpt = BiffRecordRaw.GetBitFromVar(this.flagBits, 11);
  }

  public override int GetStoreSize(ExcelVersion version)
  {
    // Fixed at 8 for every ExcelVersion, because both fields have a constant width.
    return 8;
  }
}
