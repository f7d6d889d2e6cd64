/*
 * Stores one formula item tied to a cell collection context. It keeps a main formula and a shared
 * formula, each as text and as token bytes, and setting either form clears the other so the
 * missing form is rebuilt on demand. Text getters decode tokens at the context's bounding origin.
 * Text setters compile only when the context has ranges, and EnsureTokens compiles any text still
 * pending. ReadRecord fills the mode, token kind and token arrays from a binary record. WriteTo
 * shifts the tokens and the mode-specific child writers, and BuildFormula composes a formula
 * string from the mode, the ranges and the origin cell.
 */
using System;
using System.Collections;
using System.Text;

internal class FormulaCell
{
  /// <summary>
  /// Owning collection: it supplies the ranges, the bounding origin used for encoding and decoding,
  /// and workbook access through Sheet.aalj.ardr() and Context.ardr().
  /// </summary>
  internal CellCollection2 Context;
  internal ValueKind8 TokenKind;
  internal ValueKind3 Mode;
  /// <summary>
  /// Token form of Text. Arrays built here begin with a length prefix before the tokens.
  /// </summary>
  private byte[] tokenBytes;
  /// <summary>
  /// Token form of SharedText, kept in step with it the same way tokenBytes is kept with Text.
  /// </summary>
  private byte[] sharedTokenBytes;
  /// <summary>
  /// Set by the constructor to a new Guid placed between two copies of one computed string, so each
  /// instance starts with a distinct name.
  /// </summary>
  private string name;
  internal string Text;
  internal string SharedText;
  internal CellFormat7 Parsed;
  private bool isShared;
  private int offset;
  /// <summary>
  /// Starts at -1 from the constructor and is only read or written through Index.
  /// </summary>
  private int index;
  private AddressSource sharedFormula;
  private ArrayFormulaBlock arrayFormula;
  private BorderList validation;
  private DisplayOptions styles;
  private ProtectionFlags extension;
  private LinkInfo link;

  internal byte[] TokenBytes()
  {
    return this.tokenBytes;
  }

  /// <summary>
  /// Text must be cleared here, because FormulaText decodes only when Text is null and would
  /// otherwise keep returning text that no longer matches the new tokens.
  /// </summary>
  internal void TokenBytes(byte[] value)
  {
    this.tokenBytes = value;
    this.Text = (string) null;
  }

  internal string Name() => this.name;

  internal void Name(string value) => this.name = value;

  internal byte[] SharedTokenBytes() => this.sharedTokenBytes;

  /// <summary>
  /// Clears SharedText for the same reason, so SharedFormulaText decodes the new tokens on its next
  /// call.
  /// </summary>
  internal void SharedTokenBytes(byte[] value)
  {
    this.sharedTokenBytes = value;
    this.SharedText = (string) null;
  }

  internal FormulaCell(CellCollection2 context)
  {
    this.name = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x007F", 11) + Guid.NewGuid().ToString() + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x007F", 11);
    this.index = -1;
    this.Context = context;
    this.Mode = (ValueKind3) 0;
    this.TokenKind = (ValueKind8) 0;
  }

  /// <summary>
  /// Deep-copies source into this instance. Token arrays are re-encoded from the source workbook to
  /// the target workbook by FormulaCodec.ExtractRange, relative to the source's bounding origin.
  /// Tokens take precedence: when the source has tokens, its text is not copied and is decoded
  /// later on demand. Child objects are rebuilt for this instance instead of shared with the
  /// source.
  /// </summary>
  internal void CopyFrom(FormulaCell source, CopyOptions options)
  {
    Workbook2 sourceBook = source.Context.Sheet.aalj.ardr();
    Workbook2 targetBook = this.Context.Sheet.aalj.ardr();
    int row;
    int column;
    // With no bounding origin, re-encoding falls back to row 0, column 0.
    int[] origin = source.Context.GetBoundingOrigin();
    if (origin != null)
    {
      row = origin[0];
      column = origin[1];
    }
    else
    {
      row = 0;
      column = 0;
    }
    if (source.tokenBytes != null)
    {
      this.tokenBytes = FormulaCodec.ExtractRange(sourceBook, targetBook, source.tokenBytes, -1, row, column);
      // This extra pass runs only when options is present, axcr is false and axcu is set. It
      // applies ArrayUtil.acti in place over the whole new token array against the target
      // workbook.
      if (options != null && !options.axcr && options.axcu != null)
        ArrayUtil.acti(this.tokenBytes, -1, this.tokenBytes.Length, options.axcu, targetBook);
    }
    else if (source.Text != null)
      this.Text = source.Text;
    if (source.sharedTokenBytes != null)
    {
      this.sharedTokenBytes = FormulaCodec.ExtractRange(sourceBook, targetBook, source.sharedTokenBytes, -1, row, column);
      if (options != null && !options.axcr && options.axcu != null)
        ArrayUtil.acti(this.sharedTokenBytes, -1, this.sharedTokenBytes.Length, options.axcu, targetBook);
    }
    else if (source.SharedText != null)
      this.SharedText = source.SharedText;
    if (source.Parsed != null)
    {
      // A new parse object is built against the target workbook and filled from the source's parse
      // object.
      this.Parsed = new CellFormat7(this.Context.Sheet.aalj.ardr());
      this.Parsed.apam(source.ParsedFormula());
    }
    this.Mode = source.Mode;
    this.TokenKind = source.TokenKind;
    this.offset = source.offset;
    this.isShared = source.isShared;
    if (source.extension != null)
    {
      this.extension = new ProtectionFlags();
      this.extension.CopyFrom(source.extension);
    }
    if (source.validation != null)
    {
      this.validation = new BorderList(this.Context.Sheet.aalj.ardr().fev(), this);
      this.validation.aymd(source.validation, options, row, column);
    }
    if (source.arrayFormula != null)
    {
      this.arrayFormula = new ArrayFormulaBlock(this.Context.Sheet.aalj.ardr().fev(), this);
      this.arrayFormula.ayli(source.arrayFormula, options, row, column);
    }
    if (source.sharedFormula != null)
    {
      this.sharedFormula = new AddressSource(this);
      this.sharedFormula.atva(source.sharedFormula, options, row, column);
    }
    // The link value is assigned as is, since LinkInfo is compared with cast integers like an
    // enum.
    this.link = source.link;
    // The early return ends the method, so any step added later must go above this check.
    if (source.styles == null)
      return;
    this.styles = new DisplayOptions();
    this.styles.CopyFrom(source.styles);
  }

  /// <summary>
  /// Does the same steps as the overload above, but passes null options to the children and skips
  /// the ArrayUtil pass. This overload indexes the origin directly, so a context with no bounding
  /// origin throws NullReferenceException here.
  /// </summary>
  internal void CopyFrom(FormulaCell source)
  {
    Workbook2 sourceBook = source.Context.Sheet.aalj.ardr();
    Workbook2 targetBook = this.Context.Sheet.aalj.ardr();
    int[] origin = source.Context.GetBoundingOrigin();
    int row = origin[0];
    int column = origin[1];
    if (source.tokenBytes != null)
      this.tokenBytes = FormulaCodec.ExtractRange(sourceBook, targetBook, source.tokenBytes, -1, row, column);
    else if (source.Text != null)
      this.Text = source.Text;
    if (source.sharedTokenBytes != null)
      this.sharedTokenBytes = FormulaCodec.ExtractRange(sourceBook, targetBook, source.sharedTokenBytes, -1, row, column);
    else if (source.SharedText != null)
      this.SharedText = source.SharedText;
    if (source.Parsed != null)
    {
      this.Parsed = new CellFormat7(this.Context.Sheet.aalj.ardr());
      this.Parsed.apam(source.ParsedFormula());
    }
    this.Mode = source.Mode;
    this.TokenKind = source.TokenKind;
    this.offset = source.offset;
    this.isShared = source.isShared;
    if (source.extension != null)
    {
      this.extension = new ProtectionFlags();
      this.extension.CopyFrom(source.extension);
    }
    if (source.validation != null)
    {
      this.validation = new BorderList(this.Context.Sheet.aalj.ardr().fev(), this);
      this.validation.aymd(source.validation, (CopyOptions) null, row, column);
    }
    if (source.arrayFormula != null)
    {
      this.arrayFormula = new ArrayFormulaBlock(this.Context.Sheet.aalj.ardr().fev(), this);
      this.arrayFormula.ayli(source.arrayFormula, (CopyOptions) null, row, column);
    }
    if (source.sharedFormula != null)
    {
      this.sharedFormula = new AddressSource(this);
      this.sharedFormula.atva(source.sharedFormula, (CopyOptions) null, row, column);
    }
    this.link = source.link;
    if (source.styles == null)
      return;
    this.styles = new DisplayOptions();
    this.styles.CopyFrom(source.styles);
  }

  /// <summary>
  /// Decodes tokens lazily at the bounding origin and caches the result in Text. If there is no
  /// origin, it returns null even though tokens exist, and tries again on the next call.
  /// </summary>
  public string FormulaText()
  {
    if (this.Text == null && this.tokenBytes != null)
    {
      int[] origin = this.Context.GetBoundingOrigin();
      if (origin != null)
        this.Text = this.DecodeFormula(this.tokenBytes, -1, origin[0], origin[1]);
    }
    return this.Text;
  }

  /// <summary>
  /// Null, an empty string, or one particular computed string clears both forms.
  /// </summary>
  public void FormulaText(string value)
  {
    if (value == null || value == "" || value == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x005F\x005F", 10))
    {
      this.Text = (string) null;
      this.tokenBytes = (byte[]) null;
      return;
    }
    this.Text = value;
    this.tokenBytes = (byte[]) null;
    // Without ranges the text is kept and the tokens stay null. EnsureTokens compiles it later,
    // once ranges exist.
    if (this.Context.ranges.Count == 0)
      return;
    this.tokenBytes = this.ParseTokens(value);
    // When ArrayUtil.acti reports true for the new tokens, Text is dropped so the next FormulaText
    // call returns the decoded form instead of the raw input.
    if (ArrayUtil.acti(this.Context.Context.ardr(), this.tokenBytes, -1, false))
      this.Text = (string) null;
  }

  /// <summary>
  /// Decodes the main tokens relative to the given cell, but only if that cell lies inside one of
  /// the context's ranges. Rows are tested against afra through lastColumn and columns against afrc
  /// through afrd. Example: with afra 2, lastColumn 5, afrc 1 and afrd 3, cell (4,2) is decoded and
  /// cell (6,2) returns null.
  /// </summary>
  public string BuildReference(int row, int column)
  {
    bool flag = false;
    int index = 0;
    while (index < this.Context.ranges.Count)
    {
      CellRange5 range = (CellRange5) this.Context.ranges[index];
      if (row >= range.afra && row <= range.lastColumn && column >= range.afrc && column <= range.afrd)
      {
        flag = true;
        break;
      }
      ++index;
    }
    return flag ? this.DecodeFormula(this.tokenBytes, -1, row, column) : (string) null;
  }

  /// <summary>
  /// Same lazy, origin-based decoding as FormulaText, applied to the shared tokens and cached in
  /// SharedText.
  /// </summary>
  public string SharedFormulaText()
  {
    if (this.SharedText == null && this.sharedTokenBytes != null)
    {
      int[] origin = this.Context.GetBoundingOrigin();
      if (origin != null)
        this.SharedText = this.DecodeFormula(this.sharedTokenBytes, -1, origin[0], origin[1]);
    }
    return this.SharedText;
  }

  /// <summary>
  /// Same rules as the FormulaText setter, but for the shared pair, and the clearing check compares
  /// against its own computed string.
  /// </summary>
  public void SharedFormulaText(string value)
  {
    if (value == null || value == "" || value == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x005F\x005F", 7))
    {
      this.SharedText = (string) null;
      this.sharedTokenBytes = (byte[]) null;
      return;
    }
    this.SharedText = value;
    this.sharedTokenBytes = (byte[]) null;
    if (this.Context.ranges.Count == 0)
      return;
    this.sharedTokenBytes = this.ParseTokens(value);
    if (ArrayUtil.acti(this.Context.Context.ardr(), this.sharedTokenBytes, -1, false))
      this.SharedText = (string) null;
  }

  /// <summary>
  /// Same range test as BuildReference, but it decodes the shared tokens.
  /// </summary>
  public string BuildSharedReference(int row, int column)
  {
    bool flag = false;
    int index = 0;
    while (index < this.Context.ranges.Count)
    {
      CellRange5 range = (CellRange5) this.Context.ranges[index];
      if (row >= range.afra && row <= range.lastColumn && column >= range.afrc && column <= range.afrd)
      {
        flag = true;
        break;
      }
      ++index;
    }
    return flag ? this.DecodeFormula(this.sharedTokenBytes, -1, row, column) : (string) null;
  }

  public ValueKind8 Kind() => this.TokenKind;

  public void Kind(ValueKind8 value) => this.TokenKind = value;

  public bool IsShared() => this.isShared;

  public void IsShared(bool value) => this.isShared = value;

  public int Offset() => this.offset;

  public void Offset(int value) => this.offset = value;

  internal int Index() => this.index;

  internal void Index(int value) => this.index = value;

  internal Workbook2 ResolveBook() => this.Context.Context.ardr();

  /// <summary>
  /// Created on first use against the context's workbook and filled through apam with byte 0.
  /// Callers therefore never receive null from this method.
  /// </summary>
  public CellFormat7 ParsedFormula()
  {
    if (this.Parsed == null)
    {
      this.Parsed = new CellFormat7(this.ResolveBook());
      this.Parsed.apam((byte) 0);
    }
    return this.Parsed;
  }

  public void ParsedFormula(CellFormat7 value) => this.Parsed = value;

  public ValueKind3 Category() => this.Mode;

  public void Category(ValueKind3 value) => this.Mode = value;

  /// <summary>
  /// Byte 0 selects Category (1 gives 0, 2 gives 1), and byte 1 selects TokenKind from a nine-entry
  /// table. Any other value leaves the current setting unchanged. Bytes 2-3 hold the first token
  /// length and bytes 4-5 the second. ByteReader.uln reads from offset 6 into ParsedFormula and
  /// returns where the tokens start.
  /// </summary>
  internal void ReadRecord(byte[] data, int length)
  {
    switch ((int) data[0])
    {
      case 1:
        this.Category((ValueKind3) 0);
        break;
      case 2:
        this.Category((ValueKind3) 1);
        break;
    }
    switch ((int) data[1])
    {
      case 0:
        this.TokenKind = (ValueKind8) 6;
        break;
      case 1:
        this.TokenKind = (ValueKind8) 0;
        break;
      case 2:
        this.TokenKind = (ValueKind8) 7;
        break;
      case 3:
        this.TokenKind = (ValueKind8) 1;
        break;
      case 4:
        this.TokenKind = (ValueKind8) 8;
        break;
      case 5:
        this.TokenKind = (ValueKind8) 2;
        break;
      case 6:
        this.TokenKind = (ValueKind8) 4;
        break;
      case 7:
        this.TokenKind = (ValueKind8) 3;
        break;
      case 8:
        this.TokenKind = (ValueKind8) 5;
        break;
    }
    // BitConverter reads in the platform's byte order.
    int size = (int) BitConverter.ToUInt16(data, 2);
    int start = ByteReader.uln(data, 6, this.ParsedFormula());
    // The sizes come from ushort reads, so they are never negative. Only the start offset and the
    // end of the span need checking before Array.Copy.
    if (start < 0 || start > data.Length || size > data.Length - start)
      throw new ArgumentOutOfRangeException("data");
    // Each token array gets a 2-byte length prefix. Example: size 5 with start 10 gives a 7-byte
    // array holding data[10..14], and the second block would start at 15.
    byte[] destinationArray1 = new byte[size + 2];
    // GetBytes(int) returns 4 bytes, and only the first 2 are kept as the prefix.
    Array.Copy((Array) BitConverter.GetBytes(size), 0, (Array) destinationArray1, 0, 2);
    Array.Copy((Array) data, start, (Array) destinationArray1, 2, size);
    this.tokenBytes = destinationArray1;
    // A second, shared token block is present only when TokenKind is 0 or 7.
    if (this.TokenKind != (ValueKind8) 0 && this.TokenKind != (ValueKind8) 7)
      return;
    start += size;
    size = (int) BitConverter.ToUInt16(data, 4);
    // The start offset was already checked, so only the end of this second span is tested.
    if (size > data.Length - start)
      throw new ArgumentOutOfRangeException("data");
    byte[] destinationArray2 = new byte[size + 2];
    Array.Copy((Array) BitConverter.GetBytes(size), 0, (Array) destinationArray2, 0, 2);
    Array.Copy((Array) data, start, (Array) destinationArray2, 2, size);
    this.sharedTokenBytes = destinationArray2;
  }

  /// <summary>
  /// Encodes a constant as one token. A value that NameValidator.adjx accepts as a number is stored
  /// with tag 30 and a ushort when it is a whole number from 0 to 65535, and with tag 31 and an
  /// 8-byte double otherwise. Anything else gets tag 23 as a string. Examples: "12" becomes
  /// [30,12,0], while "2.5" and "70000" both take tag 31.
  /// </summary>
  internal byte[] EncodeValue(string value)
  {
    if (this.ResolveBook().fev().ahhu())
    {
      if (NameValidator.adjx(value))
      {
        double number = double.Parse(value);
        // The int cast drops any fraction, so 3.0 passes but 3.5 does not. Negative numbers fail
        // the range test.
        if (number == (double) (int) number && number >= 0.0 && number <= (double) ushort.MaxValue)
        {
          byte[] destinationArray = new byte[3];
          destinationArray[0] = (byte) 30;
          Array.Copy((Array) BitConverter.GetBytes((ushort) number), 0, (Array) destinationArray, 1, 2);
          return destinationArray;
        }
        byte[] destinationArray1 = new byte[9];
        destinationArray1[0] = (byte) 31;
        Array.Copy((Array) BitConverter.GetBytes(number), 0, (Array) destinationArray1, 1, 8);
        return destinationArray1;
      }
      // When fev().ahhu() is set, strings are stored as UTF-16. The 2-byte count is the number of
      // characters, not bytes.
      byte[] bytes = Encoding.Unicode.GetBytes(value);
      byte[] destinationArray2 = new byte[bytes.Length + 3];
      destinationArray2[0] = (byte) 23;
      Array.Copy((Array) BitConverter.GetBytes((ushort) value.Length), 0, (Array) destinationArray2, 1, 2);
      Array.Copy((Array) bytes, 0, (Array) destinationArray2, 3, bytes.Length);
      return destinationArray2;
    }
    if (NameValidator.adjx(value))
    {
      double number = double.Parse(value);
      if (number == (double) (int) number && number >= 0.0 && number <= (double) ushort.MaxValue)
      {
        byte[] destinationArray = new byte[3];
        destinationArray[0] = (byte) 30;
        Array.Copy((Array) BitConverter.GetBytes((ushort) number), 0, (Array) destinationArray, 1, 2);
        return destinationArray;
      }
      byte[] destinationArray1 = new byte[9];
      destinationArray1[0] = (byte) 31;
      Array.Copy((Array) BitConverter.GetBytes(number), 0, (Array) destinationArray1, 1, 8);
      return destinationArray1;
    }
    // Otherwise adjt supplies the bytes. Byte 1 holds the character count, and byte 2 is 0 when
    // adjt gave exactly one byte per character and 1 otherwise.
    byte[] compressed = NameValidator.adjt(value);
    byte[] destinationArray3 = new byte[compressed.Length + 3];
    destinationArray3[0] = (byte) 23;
    destinationArray3[1] = (byte) value.Length;
    destinationArray3[2] = (byte) (compressed.Length == value.Length ? 0 : 1);
    Array.Copy((Array) compressed, 0, (Array) destinationArray3, 3, compressed.Length);
    return destinationArray3;
  }

  /// <summary>
  /// Null or empty input throws FormulaException3 with code 3. Text starting with '=' is compiled
  /// as a formula at the bounding origin. Any other text becomes a single constant token with a
  /// length prefix.
  /// </summary>
  internal byte[] ParseTokens(string value)
  {
    if (value == null || value.Equals(""))
      throw new FormulaException3((ErrorCode) 3, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0008\x0008\0碄硆愈嵊䊌", 5));
    if (value[0] == '=')
    {
      // Formula compilation needs at least one range, and the same exception is thrown without
      // one.
      if (this.Context.RangeCount < 1)
        throw new FormulaException3((ErrorCode) 3, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0008\x0008\0碄硆愈嵊䊌", 5));
      // The origin is indexed directly, so a null origin throws here.
      int[] origin = this.Context.GetBoundingOrigin();
      int row = origin[0];
      int column = origin[1];
      return this.ResolveBook().ffy().Compile(value, row, column, (ParseFlags) 0, (ValueKind2) 1, true, true);
    }
    byte[] bytes = this.EncodeValue(value);
    // When fev().ahhu() is set, the array has a 4-byte length, the payload and 4 zero bytes at the
    // end. Otherwise it has only a 2-byte length. Example: "12" in the short layout gives
    // [3,0,30,12,0].
    if (this.ResolveBook().fev().ahhu())
    {
      byte[] destinationArray1 = new byte[bytes.Length + 8];
      Array.Copy((Array) BitConverter.GetBytes(bytes.Length), 0, (Array) destinationArray1, 0, 4);
      Array.Copy((Array) bytes, 0, (Array) destinationArray1, 4, bytes.Length);
      return destinationArray1;
    }
    byte[] destinationArray2 = new byte[bytes.Length + 2];
    Array.Copy((Array) BitConverter.GetBytes(bytes.Length), 0, (Array) destinationArray2, 0, 2);
    Array.Copy((Array) bytes, 0, (Array) destinationArray2, 2, bytes.Length);
    return destinationArray2;
  }

  /// <summary>
  /// ArrayUtil.acti is checked before decoding. When it returns true, the first character of the
  /// decoded text is dropped, and a leading quote is removed together with the last character.
  /// Example: ="abc" becomes "abc" and then abc.
  /// </summary>
  internal string DecodeFormula(byte[] tokens, int position, int row, int column)
  {
    if (tokens == null)
      return (string) null;
    bool flag = ArrayUtil.acti(this.ResolveBook(), tokens, position, true);
    string str = this.ResolveBook().feb().EncodeBytes(position, tokens, row, column, true);
    if (flag)
    {
      str = str.Substring(1);
      if (str.Length > 0 && str[0] == '"')
        str = str.Substring(1, str.Length - 2);
    }
    return str;
  }

  /// <summary>
  /// Compiles whichever text has no tokens yet, and must run before any step that works on tokens,
  /// as WriteTo does. It can throw through ParseTokens, for example on '=' text when the context
  /// has no ranges.
  /// </summary>
  internal void EnsureTokens()
  {
    if (this.Text != null && this.tokenBytes == null)
      this.tokenBytes = this.ParseTokens(this.Text);
    if (this.SharedText == null || this.sharedTokenBytes != null)
      return;
    this.sharedTokenBytes = this.ParseTokens(this.SharedText);
  }

  /// <summary>
  /// Returns "" when there is no text, removes a leading '=' from formula text, and escapes and
  /// wraps plain text in the same computed string on both sides. It never returns null.
  /// </summary>
  private string QuotedOperand()
  {
    string str = this.UnwrappedText();
    if (str == null)
      return "";
    if (str.Length > 0 && str[0] == '=')
      return str.Substring(1);
    return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0012\x0012\0胠", 18) + this.EscapeText(str) + MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0012\x0012\0胠", 18);
  }

  /// <summary>
  /// Returns null when there is no bounding origin, or when the selected mode appends nothing,
  /// because an empty builder maps to null at the end. str1 is the origin cell text from
  /// DateConverter.anfe.
  /// </summary>
  internal string BuildFormula()
  {
    int[] origin = this.Context.GetBoundingOrigin();
    if (origin == null)
      return (string) null;
    int row = origin[0];
    int column = origin[1];
    string str1 = DateConverter.anfe(row, column);
    StringBuilder stringBuilder = new StringBuilder();
    switch (this.Mode)
    {
      case (ValueKind3) 5:
        DisplayOptions options = this.CurrentStyles();
        // Mode 5 needs styles that already exist and exactly one range. Otherwise the builder
        // stays empty and the result is null. CurrentStyles is used so that missing styles are not
        // created here.
        if (options == null || this.Context.ranges.Count != 1)
          break;
        // With one range, BuildRangeList adds no parentheses.
        string rangeList = this.BuildRangeList(this.Context.ranges);
        // The visible form embeds the range list four times and Thickness twice. The other form
        // uses Thickness once.
        if (options.IsVisible)
        {
          stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0002\x0002\0僠", 2));
          stringBuilder.Append(rangeList);
          stringBuilder.Append(')');
          stringBuilder.Append('*');
          stringBuilder.Append(options.Thickness);
          stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0002\x0002\0僠", 2));
          stringBuilder.Append(options.IsEnabled ? MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0007\x0007\0アᅂ∄⍆", 2) : MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0006\x0006\0ェᄁℂ", 2));
          stringBuilder.Append(rangeList);
          stringBuilder.Append(',');
          stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0002\x0002\0僠", 2));
          stringBuilder.Append(rangeList);
          stringBuilder.Append(')');
          stringBuilder.Append('*');
          stringBuilder.Append(options.Thickness);
          stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0002\x0002\0僠", 2));
          stringBuilder.Append(options.IsEnabled ? MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0007\x0007\0アᅂ∄⍆", 2) : MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0006\x0006\0ェᄁℂ", 2));
          stringBuilder.Append(rangeList);
          stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0002\x0002\0僠", 2));
          stringBuilder.Append(options.IsEnabled ? MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0007\x0007\0アᅂ∄⍆", 2) : MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0006\x0006\0ェᄁℂ", 2));
          stringBuilder.Append(str1);
          break;
        }
        stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0002\x0002\0僠", 2));
        stringBuilder.Append(options.IsEnabled ? MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0007\x0007\0アᅂ∄⍆", 2) : MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0006\x0006\0ェᄁℂ", 2));
        stringBuilder.Append(rangeList);
        stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0002\x0002\0僠", 2));
        stringBuilder.Append(options.Thickness);
        stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0002\x0002\0僠", 2));
        stringBuilder.Append(rangeList);
        stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0002\x0002\0僠", 2));
        stringBuilder.Append(options.IsEnabled ? MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0007\x0007\0アᅂ∄⍆", 2) : MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0006\x0006\0ェᄁℂ", 2));
        stringBuilder.Append(str1);
        break;
      case (ValueKind3) 6:
        // Modes 6 and 7 differ only in the comparison character passed to BuildComparison.
        return this.BuildComparison('=', str1);
      case (ValueKind3) 7:
        return this.BuildComparison('>', str1);
      case (ValueKind3) 8:
        string str2 = this.QuotedOperand();
        if (str2 == null)
          break;
        stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0002\x0002\0僠", 2));
        stringBuilder.Append(str2);
        stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0002\x0002\0僠", 2));
        stringBuilder.Append(str1);
        stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0002\x0002\0僠", 2));
        break;
      case (ValueKind3) 9:
        string str3 = this.QuotedOperand();
        if (str3 == null)
          break;
        stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0002\x0002\0僠", 2));
        stringBuilder.Append(str3);
        stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0002\x0002\0僠", 2));
        stringBuilder.Append(str1);
        stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0002\x0002\0僠", 2));
        break;
      // Modes 10 and 11 place the origin first and append the operand twice. Modes 8 and 9 place
      // the operand before the origin.
      case (ValueKind3) 10:
        string str4 = this.QuotedOperand();
        if (str4 == null)
          break;
        stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0002\x0002\0僠", 2));
        stringBuilder.Append(str1);
        stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0002\x0002\0僠", 2));
        stringBuilder.Append(str4);
        stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0002\x0002\0僠", 2));
        stringBuilder.Append(str4);
        break;
      case (ValueKind3) 11:
        string str5 = this.QuotedOperand();
        if (str5 == null)
          break;
        stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0002\x0002\0僠", 2));
        stringBuilder.Append(str1);
        stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0002\x0002\0僠", 2));
        stringBuilder.Append(str5);
        stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0002\x0002\0僠", 2));
        stringBuilder.Append(str5);
        break;
      case (ValueKind3) 12:
      case (ValueKind3) 13:
      case (ValueKind3) 14:
      case (ValueKind3) 15:
        stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0002\x0002\0僠", 2));
        stringBuilder.Append(str1);
        stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0002\x0002\0僠", 2));
        break;
      case (ValueKind3) 16:
        // Link values 0-2 use the origin once, 3, 4 and 7-9 use it twice, and 5-6 use it four
        // times. Any other value leaves the builder empty.
        switch (this.Link())
        {
          case (LinkInfo) 0:
          case (LinkInfo) 1:
          case (LinkInfo) 2:
            stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0002\x0002\0僠", 2));
            stringBuilder.Append(str1);
            stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0002\x0002\0僠", 2));
            break;
          case (LinkInfo) 3:
          case (LinkInfo) 4:
          case (LinkInfo) 7:
          case (LinkInfo) 8:
          case (LinkInfo) 9:
            stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0002\x0002\0僠", 2));
            stringBuilder.Append(str1);
            stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0002\x0002\0僠", 2));
            stringBuilder.Append(str1);
            stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0002\x0002\0僠", 2));
            break;
          case (LinkInfo) 5:
          case (LinkInfo) 6:
            stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0002\x0002\0僠", 2));
            stringBuilder.Append(str1);
            stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0002\x0002\0僠", 2));
            stringBuilder.Append(str1);
            stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0002\x0002\0僠", 2));
            stringBuilder.Append(str1);
            stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0002\x0002\0僠", 2));
            stringBuilder.Append(str1);
            stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0002\x0002\0僠", 2));
            break;
        }
        break;
    }
    return stringBuilder.Length == 0 ? (string) null : stringBuilder.ToString();
  }

  /// <summary>
  /// Used only by QuotedOperand, on plain text before it is wrapped.
  /// </summary>
  private string EscapeText(string value) => value.Replace(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0004\x0004\0紀絆伀㔂ⴄ㐆", 4), MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0004\x0004\0紀絆伀㔂ⴄ㐆", 4));

  /// <summary>
  /// For each range, appends a computed prefix, the absolute range, a separator, cellName and ')',
  /// joining the terms with '+'. The comparison character and the wrapped cellName follow. With two
  /// ranges the result has two terms and one '+'.
  /// </summary>
  private string BuildComparison(char comparison, string cellName)
  {
    StringBuilder stringBuilder = new StringBuilder();
    stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0010\x0010\0洞膄", 16));
    int index = 0;
    while (index < this.Context.ranges.Count)
    {
      CellRange5 range = (CellRange5) this.Context.ranges[index];
      stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0010\x0010\0洞膄", 16));
      this.AppendRange(range, stringBuilder);
      stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0010\x0010\0洞膄", 16));
      stringBuilder.Append(cellName);
      stringBuilder.Append(')');
      if (index != this.Context.ranges.Count - 1)
        stringBuilder.Append('+');
      ++index;
    }
    stringBuilder.Append(comparison);
    stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0010\x0010\0洞膄", 16));
    stringBuilder.Append(cellName);
    stringBuilder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("\x0010\x0010\0洞膄", 16));
    return stringBuilder.ToString();
  }

  /// <summary>
  /// Joins the ranges with commas and adds parentheses only when there is more than one. Example:
  /// two ranges give ($A$1:$B$2,$D$4:$D$9) when anff returns those column letters.
  /// </summary>
  private string BuildRangeList(ArrayList ranges)
  {
    StringBuilder stringBuilder = new StringBuilder();
    if (ranges.Count > 1)
      stringBuilder.Append('(');
    int index = 0;
    while (index < ranges.Count)
    {
      CellRange5 range = (CellRange5) ranges[index];
      this.AppendRange(range, stringBuilder);
      if (index != ranges.Count - 1)
        stringBuilder.Append(',');
      ++index;
    }
    if (ranges.Count > 1)
      stringBuilder.Append(')');
    return stringBuilder.ToString();
  }

  /// <summary>
  /// Writes the range as absolute start and end cells. Rows are stored zero-based and printed plus
  /// one, so afra 0 with lastColumn 4 prints rows 1 and 5. lastColumn supplies the end row.
  /// </summary>
  private void AppendRange(CellRange5 range, StringBuilder builder)
  {
    builder.Append('$');
    builder.Append(DateConverter.anff(range.afrc));
    builder.Append('$');
    builder.Append(range.afra + 1);
    builder.Append(':');
    builder.Append('$');
    builder.Append(DateConverter.anff(range.afrd));
    builder.Append('$');
    builder.Append(range.lastColumn + 1);
  }

  /// <summary>
  /// The lazy getters below create their object on first call. Calling one therefore has the side
  /// effect of attaching that object.
  /// </summary>
  public AddressSource SharedFormula()
  {
    if (this.sharedFormula == null)
      this.sharedFormula = AddressSource.atva(this);
    return this.sharedFormula;
  }

  internal void SharedFormula(AddressSource value) => this.sharedFormula = value;

  public ArrayFormulaBlock ArrayFormula()
  {
    if (this.arrayFormula == null)
      this.arrayFormula = ArrayFormulaBlock.ayli(this.ResolveBook().fev(), this);
    return this.arrayFormula;
  }

  internal void ArrayFormula(ArrayFormulaBlock value) => this.arrayFormula = value;

  public BorderList Validation()
  {
    if (this.validation == null)
      this.validation = BorderList.aymd(this.ResolveBook().fev(), this);
    return this.validation;
  }

  internal void Validation(BorderList value) => this.validation = value;

  public DisplayOptions Styles()
  {
    if (this.styles == null)
      this.styles = new DisplayOptions();
    return this.styles;
  }

  internal void Styles(DisplayOptions value) => this.styles = value;

  /// <summary>
  /// Returns the field without creating it, so a caller can tell that styles are absent.
  /// </summary>
  internal DisplayOptions CurrentStyles() => this.styles;

  public ProtectionFlags Extension()
  {
    if (this.extension == null)
      this.extension = new ProtectionFlags();
    return this.extension;
  }

  /// <summary>
  /// Takes the decoded shared text and, when it starts with =" and is longer than 2, removes those
  /// two characters and the last one. Example: ="abc" becomes abc.
  /// </summary>
  public string UnwrappedText()
  {
    string str = this.SharedFormulaText();
    if (str != null && str != "" && str.Length > 2 && str[0] == '=' && str[1] == '"')
      str = str.Substring(2, str.Length - 3);
    return str;
  }

  public void SetText(string value) => this.SharedFormulaText(value);

  public LinkInfo Link() => this.link;

  public void Link(LinkInfo value) => this.link = value;

  /// <summary>
  /// True only when Category is 4 and the shared formula's atvb() returns 17, 18 or 19. The check
  /// creates the shared formula if it does not exist yet.
  /// </summary>
  internal bool HasSpecialCategory()
  {
    if (this.Category() != (ValueKind3) 4)
      return false;
    switch (this.SharedFormula().atvb())
    {
      case (CellLocation) 17:
      case (CellLocation) 18:
      case (CellLocation) 19:
        return true;
      default:
        return false;
    }
  }

  internal bool IsSpecialMode() => this.Category() == (ValueKind3) 3;

  /// <summary>
  /// Compiles pending text first so that no formula is skipped. It then rewrites both token arrays
  /// through BinaryCodec2.awee with flag, row and column. The setters clear the cached text, so
  /// later reads decode the shifted tokens. Finally, it passes the same shift to the child writers
  /// chosen by Mode.
  /// </summary>
  internal void WriteTo(bool flag, int row, int column)
  {
    FormulaCell cell = this;
    cell.EnsureTokens();
    if (cell.TokenBytes() != null)
      cell.TokenBytes(BinaryCodec2.awee(flag, cell.TokenBytes(), -1, row, column, true));
    if (cell.SharedTokenBytes() != null)
      cell.SharedTokenBytes(BinaryCodec2.awee(flag, cell.SharedTokenBytes(), -1, row, column, true));
    switch (cell.Mode)
    {
      case (ValueKind3) 2:
        // The Validation and ArrayFormula getters used here create their object if it is missing,
        // so these checks never see a null parent.
        if (cell.Validation().aylx != null)
          cell.Validation().aylx.akrd(flag, row, column);
        if (cell.Validation().aylw != null)
          cell.Validation().aylw.akrd(flag, row, column);
        if (cell.Validation().aylv != null)
          cell.Validation().aylv.akrd(flag, row, column);
        break;
      case (ValueKind3) 3:
        if (cell.ArrayFormula().ayku != null)
          cell.ArrayFormula().ayku.akrd(flag, row, column);
        if (cell.ArrayFormula().aykt != null)
          cell.ArrayFormula().aykt.akrd(flag, row, column);
        break;
      case (ValueKind3) 4:
        // Every writer in the shared formula's list receives the same flag, row and column.
        for (int index = 0; index < cell.SharedFormula().atva().Count; ++index)
        {
          CellWriter writer = cell.SharedFormula().atva().iea(index);
          writer.akrd(flag, row, column);
        }
        break;
    }
  }
}
