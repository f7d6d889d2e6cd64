/// <summary>
/// Provides a text-property record that can fill its empty fields from another record. It also
/// provides an in-memory COM data object that appends each stored format/medium pair to a list and
/// always returns the first one. Static arithmetic converts between sector numbers and byte offsets
/// for 512-byte sectors and 64-byte mini sectors. A holder keeps two byte buffers and two proof
/// states and zero-fills the buffers when disposed. The types share no state with one another.
/// </summary>
internal struct TextBlock
{
  public string Name;
  public string Path;
  public string Author;
  public string Title;
  public string Subject;
  public string Keywords;
  public string Comment;

  /// <summary>
  /// Checks only Name, Path, Author and Title, so a block with just Subject, Keywords or Comment
  /// set reports no content.
  /// </summary>
  public bool HasContent()
  {
    return !string.IsNullOrEmpty(this.Name) || !string.IsNullOrEmpty(this.Path) || !string.IsNullOrEmpty(this.Author) || !string.IsNullOrEmpty(this.Title);
  }

  /// <summary>
  /// Copies a value from A_0 only where this field is null or empty and A_0's is not, so existing
  /// values win: Title "A" stays "A" even if A_0.Title is "B". As a struct method, it changes the
  /// instance it is called on.
  /// </summary>
  public void MergeFrom(TextBlock A_0)
  {
    if (string.IsNullOrEmpty(this.Name) && !string.IsNullOrEmpty(A_0.Name))
      this.Name = A_0.Name;
    if (string.IsNullOrEmpty(this.Path) && !string.IsNullOrEmpty(A_0.Path))
      this.Path = A_0.Path;
    if (string.IsNullOrEmpty(this.Author) && !string.IsNullOrEmpty(A_0.Author))
      this.Author = A_0.Author;
    if (string.IsNullOrEmpty(this.Title) && !string.IsNullOrEmpty(A_0.Title))
      this.Title = A_0.Title;
    if (string.IsNullOrEmpty(this.Subject) && !string.IsNullOrEmpty(A_0.Subject))
      this.Subject = A_0.Subject;
    if (string.IsNullOrEmpty(this.Keywords) && !string.IsNullOrEmpty(A_0.Keywords))
      this.Keywords = A_0.Keywords;
    if (string.IsNullOrEmpty(this.Comment) && !string.IsNullOrEmpty(A_0.Comment))
      this.Comment = A_0.Comment;
  }
}

[System.CLSCompliant(false)]
[System.Runtime.InteropServices.ComVisible(true)]
[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
[System.Runtime.InteropServices.Guid("0000010e-0000-0000-C000-000000000046")]
internal class ComDataObject : IComDataObject
{
  /// <summary>
  /// SetData appends to this list, GetData reads entry 0, and EnumFormats hands out the list itself
  /// as the format collection.
  /// </summary>
  private EntryCollection entries = new EntryCollection();

  public uint GetData(ref FormatInfo A_0, ref StorageMedium A_1)
  {
    // Returns the first stored entry whatever format was requested, overwriting A_0 with that
    // entry's format. With no entries, it returns a nonzero failure code and leaves both arguments
    // untouched.
    if (this.entries.Count > 0)
    {
      DataEntry entry = (DataEntry) this.entries[0];
      A_0 = entry.GetFormat();
      A_1 = entry.GetMedium();
      return 0;
    }
    return 2147745892;
  }

  uint IComDataObject.GetData(ref FormatInfo A_0, ref StorageMedium A_1)
  {
    return this.GetData(ref A_0, ref A_1);
  }

  /// <summary>
  /// Writes nothing and returns the same nonzero code as Release and CopyFormat.
  /// </summary>
  public uint GetDataHere(ref FormatInfo A_0, ref StorageMedium A_1)
  {
    return 2147483649;
  }

  public uint Release(ref FormatInfo A_0)
  {
    return 2147483649;
  }

  public uint CopyFormat(ref FormatInfo A_0, ref FormatInfo A_1)
  {
    return 2147483649;
  }

  public uint SetData(ref FormatInfo A_0, ref StorageMedium A_1, int A_2)
  {
    // Works on copies so the stored medium can differ from the caller's: its content gains a
    // reference here, and its release object is cleared.
    FormatInfo format = A_0;
    StorageMedium medium = A_1;
    if (System.IntPtr.Zero != medium.Content)
      System.Runtime.InteropServices.Marshal.AddRef(medium.Content);
    medium.UnknownForRelease = System.IntPtr.Zero;
    // When A_2 is positive, the caller's references are released. The AddRef above then balances
    // this, so the entry keeps the content reference that the caller gave up.
    if (A_2 > 0)
    {
      if (System.IntPtr.Zero != A_1.Content)
        System.Runtime.InteropServices.Marshal.Release(A_1.Content);
      if (System.IntPtr.Zero != A_1.UnknownForRelease)
        System.Runtime.InteropServices.Marshal.Release(A_1.UnknownForRelease);
    }
    this.entries.Add((object) new DataEntry(Spire.CompoundFile.Doc.Native.DATADIR.DATADIR_SET, medium, format));
    return 0;
  }

  public uint EnumFormats(uint A_0, ref FormatCollection A_1)
  {
    A_1 = (FormatCollection) this.entries;
    return 0;
  }

  /// <summary>
  /// All three advise methods return one shared nonzero code and register nothing.
  /// </summary>
  public uint DataAdvise(ref FormatInfo A_0, uint A_1, System.IntPtr A_2, ref uint A_3)
  {
    return 2147745795;
  }

  public uint DataUnadvise(uint A_0)
  {
    return 2147745795;
  }

  public uint EnumAdvise(ref System.IntPtr A_0)
  {
    return 2147745795;
  }
}

internal class CompoundFileLayout
{
  internal const int SectorSize = 512;
  internal const int MiniSectorSize = 64 /*0x40*/;
  internal const int AlignmentBytes = 4;
  internal const int BlockCount = 128 /*0x80*/;
  internal const int MaxBlockIndex = 127;

  /// <summary>
  /// A true A_1 selects 512-byte sectors shifted by one, since sector 0 starts at byte 512: sector
  /// 3 maps to (3+1)*512 = 2048. A false A_1 selects unshifted 64-byte mini sectors: mini sector 3
  /// maps to 192.
  /// </summary>
  internal static long SectorToOffset(uint A_0, bool A_1)
  {
    return A_1 ? (long) ((A_0 + 1U) * 512U) : (long) (A_0 * 64U);
  }

  internal static uint OffsetToSector(long A_0, bool A_1)
  {
    // Inverts SectorToOffset and truncates offsets that fall inside a sector. With A_1 true, 2048
    // and 2100 both give 3; with A_1 false, 200 gives 3.
    return A_1 ? (uint) (A_0 / 512L - 1L) : (uint) (A_0 / 64L);
  }

  internal static void PadStream(System.IO.BinaryWriter A_0)
  {
    // Each pass adds a 4-byte all-ones word until the position is a multiple of 512. From 1000,
    // six writes reach 1024; an already aligned stream gets nothing.
    while (A_0.BaseStream.Position % 512L != 0L)
      A_0.Write(uint.MaxValue);
  }
}

[System.CLSCompliant(false)]
internal class ProofStateBuffers : System.IDisposable
{
  private byte[] primaryBuffer;
  private byte[] secondaryBuffer;
  private System.Collections.Generic.List<int> primaryIndexes;
  private System.Collections.Generic.List<int> secondaryIndexes;
  private WelriTec.ProofState currentProofState;
  private WelriTec.ProofState fallbackProofState;

  internal ProofStateBuffers()
  {
  }

  public void Dispose()
  {
    // Zero-fills each buffer before dropping it and empties the index lists. Because every field
    // is null-checked, a second call does nothing.
    if (this.primaryBuffer != null)
    {
      System.Array.Clear((System.Array) this.primaryBuffer, 0, this.primaryBuffer.Length);
      this.primaryBuffer = (byte[]) null;
    }
    if (this.secondaryBuffer != null)
    {
      System.Array.Clear((System.Array) this.secondaryBuffer, 0, this.secondaryBuffer.Length);
      this.secondaryBuffer = (byte[]) null;
    }
    if (this.primaryIndexes != null)
    {
      this.primaryIndexes.Clear();
      this.primaryIndexes = (System.Collections.Generic.List<int>) null;
    }
    if (this.secondaryIndexes == null)
      return;
    this.secondaryIndexes.Clear();
    this.secondaryIndexes = (System.Collections.Generic.List<int>) null;
  }

  /// <summary>
  /// These accessors store and return the given arrays as they are, so Dispose clears whichever
  /// array was last set.
  /// </summary>
  internal byte[] PrimaryBuffer()
  {
    return this.primaryBuffer;
  }

  internal void SetPrimaryBuffer(byte[] A_0)
  {
    this.primaryBuffer = A_0;
  }

  internal byte[] SecondaryBuffer()
  {
    return this.secondaryBuffer;
  }

  internal void SetSecondaryBuffer(byte[] A_0)
  {
    this.secondaryBuffer = A_0;
  }

  internal WelriTec.ProofState CurrentProofState()
  {
    return this.currentProofState;
  }

  internal void SetCurrentProofState(WelriTec.ProofState A_0)
  {
    this.currentProofState = A_0;
  }

  internal WelriTec.ProofState FallbackProofState()
  {
    return this.fallbackProofState;
  }

  internal void SetFallbackProofState(WelriTec.ProofState A_0)
  {
    this.fallbackProofState = A_0;
  }
}
