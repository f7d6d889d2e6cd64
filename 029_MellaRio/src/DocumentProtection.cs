/*
 * Tracks a document's protection: data held as a MetafilePicture, a CodePageKind identifying it,
 * an encryptor that is a CellFormat4 or a PageSetup7, and a scale in thousandths. Kind and data
 * stay linked: the data is built lazily from the kind, setting data derives the kind again, and
 * SetKind drops the data. The encryptor's runtime type alone decides which of the getters return
 * it.
 */
using System;

internal class DocumentProtection
{
  private object owner;
  private Workbook3 workbook;
  private CodePageKind kind;
  internal MetafilePicture Encryption;
  /// <summary>
  /// Holds a CellFormat4, a PageSetup7 or null; its runtime type decides which getters below return
  /// it.
  /// </summary>
  private object encryptor;
  internal CellFlags3 ContentKind;
  internal string Description = "";
  /// <summary>
  /// Percentage times 1000, so the default 100000 stands for 100 percent.
  /// </summary>
  private int scaleThousandths = 100000;

  internal DocumentProtection(object owner, Workbook3 workbook)
  {
    this.workbook = workbook;
    this.owner = owner;
    this.encryptor = (object) new CellFormat4();
  }

  internal MetafilePicture GetEncryptionData()
  {
    // Data is built once, and only when a kind is set; with kind None and no data the result stays
    // null.
    if (this.Encryption == null && this.kind != CodePageKind.None)
    {
      this.Encryption = new MetafilePicture();
      this.Encryption.LoadPlaceable(TrackCodec.GetFormatBytes(this.kind), this.workbook.acym().rfs());
    }
    return this.Encryption;
  }

  internal void SetEncryptionData(MetafilePicture value)
  {
    this.Encryption = value;
    // Kind is cleared before the checks so that null data, or data without a body, leaves None
    // instead of the previous kind.
    this.kind = CodePageKind.None;
    if (value == null || value.Body() == null)
      return;
    this.kind = DocumentProtection.KindFromEncryption(value);
  }

  /// <summary>
  /// Tries the body's fillMark through KindFromByte first; only when that yields None does it fall
  /// back to ColorCodes.hly on the checksum, returning None if there is no checksum either.
  /// </summary>
  internal static CodePageKind KindFromEncryption(MetafilePicture picture)
  {
    CodePageKind result = CodePageKind.None;
    if (picture.Body() != null)
      result = DocumentProtection.KindFromByte(picture.Body().fillMark);
    if (result != CodePageKind.None)
      return result;
    byte[] checksum = picture.Checksum();
    if (checksum == null)
      return result;
    return ColorCodes.hly(checksum);
  }

  /// <summary>
  /// Maps bytes 0 to 23 through a fixed table that is not in code order, for example 0 to Code13
  /// and 10 to Code2; any other byte gives None.
  /// </summary>
  internal static CodePageKind KindFromByte(byte value)
  {
    switch (value)
    {
      case 0:
        return CodePageKind.Code13;
      case 1:
        return CodePageKind.Code3;
      case 2:
        return CodePageKind.Code5;
      case 3:
        return CodePageKind.Code23;
      case 4:
        return CodePageKind.Code21;
      case 5:
        return CodePageKind.Code12;
      case 6:
        return CodePageKind.Code6;
      case 7:
        return CodePageKind.Code18;
      case 8:
        return CodePageKind.Code8;
      case 9:
        return CodePageKind.Code22;
      case 10:
        return CodePageKind.Code2;
      case 11:
        return CodePageKind.Code7;
      case 12:
        return CodePageKind.Code10;
      case 13:
        return CodePageKind.Code17;
      case 14:
        return CodePageKind.Code14;
      case 15:
        return CodePageKind.Code19;
      case 16:
        return CodePageKind.Code0;
      case 17:
        return CodePageKind.Code15;
      case 18:
        return CodePageKind.Code16;
      case 19:
        return CodePageKind.Code1;
      case 20:
        return CodePageKind.Code4;
      case 21:
        return CodePageKind.Code20;
      case 22:
        return CodePageKind.Code11;
      case 23:
        return CodePageKind.Code9;
      default:
        return CodePageKind.None;
    }
  }

  internal byte[] GetEncryptedBytes()
  {
    // Existing data is serialized first; otherwise the format bytes for the kind are returned
    // without being cached in Encryption, or null when no kind is set.
    if (this.Encryption != null)
      return this.Encryption.BuildRecordBytes();
    if (this.kind == CodePageKind.None)
      return (byte[]) null;
    return TrackCodec.GetFormatBytes(this.kind);
  }

  public CodePageKind GetKind()
  {
    return this.kind;
  }

  public void SetKind(CodePageKind value)
  {
    this.kind = value;
    // Clearing the data makes GetEncryptionData rebuild it for the new kind instead of returning
    // data built for the old one.
    this.Encryption = (MetafilePicture) null;
  }

  public byte[] GetSecretBytes()
  {
    MetafilePicture picture = this.GetEncryptionData();
    if (picture == null)
      return (byte[]) null;
    return picture.GetPayload();
  }

  public void SetBytes(byte[] value)
  {
    this.Encryption = new MetafilePicture(value, this.workbook.acym().rfs());
    // Kind comes from the checksum only, unlike KindFromEncryption, which tries the body's
    // fillMark first.
    byte[] checksum = this.Encryption.Checksum();
    if (checksum != null)
      this.kind = ColorCodes.hly(checksum);
    else
      this.kind = CodePageKind.None;
  }

  internal bool IsCertificateEncryptor()
  {
    return this.encryptor is PageSetup7;
  }

  internal void SetCertificateMode(bool value)
  {
    // The encryptor is replaced only when it holds the other type, so one already of the wanted
    // type keeps its settings; a null encryptor is left as it is.
    if (value)
    {
      if (this.encryptor is CellFormat4)
        this.encryptor = (object) new PageSetup7();
    }
    else if (this.encryptor is PageSetup7)
    {
      this.encryptor = (object) new CellFormat4();
    }
  }

  public CellFormat4 GetPasswordEncryptor()
  {
    // Returns null while a PageSetup7 is held; otherwise the cast yields the CellFormat4 or null.
    if (this.IsCertificateEncryptor())
      return (CellFormat4) null;
    return (CellFormat4) this.encryptor;
  }

  public void SetPasswordEncryptor(CellFormat4 value)
  {
    this.encryptor = (object) value;
  }

  internal CellFormat4 FindPasswordEncryptor()
  {
    if (this.IsCertificateEncryptor())
      return (CellFormat4) null;
    return (CellFormat4) this.encryptor;
  }

  public PageSetup7 GetCertificateEncryptor()
  {
    if (!this.IsCertificateEncryptor())
      return (PageSetup7) null;
    return (PageSetup7) this.encryptor;
  }

  public void SetCertificateEncryptor(PageSetup7 value)
  {
    this.encryptor = (object) value;
  }

  public FormulaKind GetProtectionLevel()
  {
    if (this.GetPasswordEncryptor() == null)
      return FormulaKind.None;
    return this.GetPasswordEncryptor().Fill;
  }

  public void SetProtectionLevel(FormulaKind value)
  {
    // While a PageSetup7 is held, setting the level discards it and switches to a new CellFormat4.
    if (this.GetPasswordEncryptor() == null)
      this.encryptor = (object) new CellFormat4();
    this.GetPasswordEncryptor().Fill = value;
  }

  public double GetPercentage()
  {
    if (this.GetPasswordEncryptor() == null)
      return 100.0;
    return this.GetPasswordEncryptor().Scale;
  }

  public void SetPercentage(double value)
  {
    if (this.GetPasswordEncryptor() == null)
      this.encryptor = (object) new CellFormat4();
    this.GetPasswordEncryptor().Scale = value;
  }

  internal int GetScaleThousandths()
  {
    return this.scaleThousandths;
  }

  internal void SetScaleThousandths(int value)
  {
    this.scaleThousandths = value;
  }

  internal int GetPercentValue()
  {
    return this.scaleThousandths / 1000;
  }

  internal void SetPercentValue(int value)
  {
    this.scaleThousandths = value * 1000;
  }

  public double GetFraction()
  {
    // Turns the percent into its complement as a fraction: the default 100 gives 0.0 and 75 gives
    // 0.25, rounded to two places.
    return Math.Round((double) (100 - this.GetPercentValue()) / 100.0, 2);
  }

  public void SetTransparency(double value)
  {
    if (value < 0.0 || value > 1.0)
      throw new RecordException(ErrorCode.ArgumentOutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
    // The cast truncates: 0.255 becomes 25 and the stored percent 75, so GetFraction then reports
    // 0.25.
    int percent = 100 - (int) (value * 100.0);
    this.SetPercentValue(percent);
  }

  internal void CopyFrom(DocumentProtection source)
  {
    // Encryption is shared by reference, while a new encryptor of the source's type is created and
    // filled through its CopyFrom.
    this.Encryption = source.Encryption;
    this.kind = source.kind;
    this.scaleThousandths = source.scaleThousandths;
    if (source.encryptor is PageSetup7)
    {
      this.encryptor = (object) new PageSetup7();
      ((PageSetup7) this.encryptor).CopyFrom(source.GetCertificateEncryptor());
    }
    else
    {
      // Any source not holding a PageSetup7 lands here, with GetPasswordEncryptor supplying its
      // CellFormat4 or null.
      this.encryptor = (object) new CellFormat4();
      ((CellFormat4) this.encryptor).CopyFrom(source.GetPasswordEncryptor());
    }
  }
}
