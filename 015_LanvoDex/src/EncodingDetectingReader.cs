/*
 * Buffers a seekable stream from its starting position, guesses the text encoding from byte
 * preambles, and serves the decoded text one character at a time within a 512-character budget.
 * The constructor records the start position, fills the buffer and runs detection. Before any
 * reading, a capture call or TryMatchEncodingSlot must decode the buffer into text. Each of these
 * rewinds the stream and picks either the detected encoding or the next candidate from SlotOrder.
 * When the text runs out and the buffer was full, HasMoreCharacters grows the buffer, rereads the
 * stream and decodes it again. The factory methods rewind, check a byte signature, and hand the
 * same stream to another reader.
 */
using LanvoDex.Actions;
using System;
using System.IO;
using System.Text;

internal class EncodingDetectingReader
{
  private const int NoSlot = -1;
  private const int DefaultEncodingIndex = 0;
  private const int DefaultOffset = 0;
  private const int ScanLimit = 512; // 0x00000200
  /// <summary>
  /// Preambles and Encodings are parallel. Detection tests preamble i for encoding i, starting from
  /// the last index.
  /// </summary>
  private static readonly byte[][] Preambles;
  private static readonly Encoding[] Encodings;
  /// <summary>
  /// Lists the encoding indices that TryMatchEncodingSlot tries, in order. Index 6 (UTF-8) is not
  /// in the list, so UTF-8 is used only when it is detected.
  /// </summary>
  private static readonly int[] SlotOrder;
  private static readonly int LastIndex;
  private static readonly int SecondLastIndex;
  private readonly Stream stream;
  private readonly long startPosition;
  private int detectedIndex;
  private int preambleLength;
  private int bufferLength;
  /// <summary>
  /// A value of -1 means the detected encoding is used. Any other value indexes SlotOrder.
  /// </summary>
  private int slotIndex = -1;
  /// <summary>
  /// Counts how many more characters ReadChar may return. ResetState refills it to 512 only while
  /// resetBudget is true.
  /// </summary>
  private int readBudget;
  private byte[] buffer = ArrayHelper.aftc;
  private bool resetBudget = true;
  private string text;
  private int position;
  private int contentOffset;

  public EncodingDetectingReader(Stream stream)
  {
    ResetState();
    this.stream = stream;
    // Must be captured before FillBuffer, because ReadStream seeks back to this position.
    this.startPosition = stream.Position;
    FillBuffer();
    DetectEncoding();
  }

  private int GetEncodingIndex()
    =>
      this.slotIndex != -1 ? SlotOrder[this.slotIndex] : this.detectedIndex;

  public void RestorePosition() => this.stream.Position = this.startPosition + (long) this.contentOffset;

  /// <summary>
  /// Leaves text null, so a capture call or TryMatchEncodingSlot must run before HasMoreCharacters
  /// or ReadChar.
  /// </summary>
  private void RewindStream()
  {
    this.stream.Position = this.startPosition;
    this.text = (string) null;
    this.position = 0;
    this.resetBudget = true;
    ResetState();
  }

  private bool FillBuffer()
  {
    // A partly filled buffer means the last read reached the end of the stream, so growing it
    // would gain nothing.
    if (this.IsNotAtEnd())
      return false;
    int previousLength = this.bufferLength;
    // The buffer starts at 512 bytes and then quadruples (2048, 8192, …). The whole stream is
    // reread from the start, and the old contents are dropped.
    this.buffer = new byte[this.buffer.Length == 0 ? 512 : this.buffer.Length * 4];
    this.ReadStream();
    return this.bufferLength > previousLength;
  }

  private void ReadStream()
  {
    this.stream.Position = this.startPosition;
    this.bufferLength = 0;
    int read;
    // Loops until Read returns 0, either at the end of the stream or once no room is left in the
    // buffer.
    while ((read = this.stream.Read(this.buffer, this.bufferLength, this.buffer.Length - this.bufferLength)) > 0)
      this.bufferLength += read;
  }

  private void DetectEncoding()
  {
    // With fewer bytes than this preamble, detection is skipped, and detectedIndex and
    // preambleLength keep their current values.
    if (this.bufferLength < ByteSignatures.yig.Length)
      return;
    for (this.detectedIndex = Preambles.Length - 1; this.detectedIndex >= 0; --this.detectedIndex)
    {
      byte[] preamble = Preambles[this.detectedIndex];
      this.preambleLength = preamble.Length;
      int index = 0;
      while (index < this.preambleLength && preamble[index] == this.buffer[index])
        ++index;
      if (index == this.preambleLength)
        break;
    }
    // Only a match at index 5 makes RestorePosition skip the preamble. Every other index leaves
    // the offset at 0.
    this.contentOffset = this.detectedIndex == SecondLastIndex ? this.preambleLength : 0;
  }

  /// <summary>
  /// Compares raw bytes with character codes from the very start of the buffer, before any preamble
  /// is skipped.
  /// </summary>
  public bool MatchesString(string value)
  {
    if (this.bufferLength < value.Length)
      return false;
    for (int index = 0; index < value.Length; ++index)
    {
      if (this.buffer[index] != value[index])
        return false;
    }
    return true;
  }

  public ValueTokenReader OpenValueReader()
  {
    this.RewindStream();
    return new ValueTokenReader(this.stream);
  }

  public KeywordReader TryReadKeyword()
  {
    int a = 18;
    this.RewindStream();
    return !this.MatchesString(PdfNamedAction.b("MQSN I", a)) ? (KeywordReader) null : new KeywordReader(this.stream);
  }

  public CompoundFile TryReadBlock()
  {
    this.RewindStream();
    return !CompoundFile.HasSignature(this.buffer, this.bufferLength) ? (CompoundFile) null : new CompoundFile(this.stream);
  }

  public bool HasMoreCharacters()
  {
    if (this.readBudget <= 0)
      return false;
    // The re-decode keeps the current position, so reading continues with the next character of
    // the enlarged text.
    if (this.position < this.text.Length)
      return true;
    if (!this.IsNotAtEnd() && this.FillBuffer())
      this.text = this.CurrentEncoding().GetString(this.buffer, this.preambleLength, this.bufferLength - this.preambleLength);
    return this.position < this.text.Length;
  }

  public bool IsNotAtEnd() => this.bufferLength != this.buffer.Length;

  public Encoding CurrentEncoding() => Encodings[this.GetEncodingIndex()];

  /// <summary>
  /// Slot 0 maps to index 0 (code page 1252) whatever was detected. The detected preamble length is
  /// still skipped.
  /// </summary>
  public void CaptureAsString()
  {
    this.RewindStream();
    this.slotIndex = 0;
    this.text = this.CurrentEncoding().GetString(this.buffer, this.preambleLength, this.bufferLength - this.preambleLength);
  }

  public void CaptureAsText()
  {
    this.RewindStream();
    this.slotIndex = -1;
    this.text = this.CurrentEncoding().GetString(this.buffer, this.preambleLength, this.bufferLength - this.preambleLength);
  }

  /// <summary>
  /// Example with detectedIndex 2: the first call tries index 0. The second call reaches
  /// SlotOrder[1] = 2, skips it as the detected index and tries 5. After the last slot it returns
  /// false, leaving text null.
  /// </summary>
  public bool TryMatchEncodingSlot()
  {
    this.RewindStream();
    ++this.slotIndex;
    if (this.slotIndex == SlotOrder.Length)
      return false;
    if (SlotOrder[this.slotIndex] == this.detectedIndex)
      ++this.slotIndex;
    if (this.slotIndex == SlotOrder.Length)
      return false;
    this.text = this.CurrentEncoding().GetString(this.buffer, this.preambleLength, this.bufferLength - this.preambleLength);
    return true;
  }

  public void ResetState()
  {
    if (this.resetBudget)
      this.readBudget = 512;
  }

  public bool ContainsText(string value)
  {
    // Searches only the first 512 characters of text, or all of it if shorter.
    return this.text.IndexOf(value, 0, Math.Min(this.text.Length, 512)) != -1;
  }

  /// <summary>
  /// The next RewindStream or ResetReader sets the flag back, so this only stops direct ResetState
  /// calls from refilling the budget.
  /// </summary>
  public void DisableRewind() => this.resetBudget = false;

  public char ReadChar()
  {
    // Returns '\0' once the budget is spent or no characters remain.
    if (!this.HasMoreCharacters())
      return char.MinValue;
    --this.readBudget;
    return this.text[this.position++];
  }

  /// <summary>
  /// Must follow a successful ReadChar. Position and budget are restored without any bounds check.
  /// </summary>
  public void UnreadChar()
  {
    ++this.readBudget;
    --this.position;
  }

  /// <summary>
  /// Keeps the decoded text and encoding, and restarts from the first character with a full budget
  /// where allowed.
  /// </summary>
  public void ResetReader()
  {
    this.position = 0;
    this.resetBudget = true;
    this.ResetState();
  }

  static EncodingDetectingReader()
  {
    Preambles = new byte[7][]
    {
      ArrayHelper.aftc,
      ByteSignatures.yij,
      ByteSignatures.yii,
      ByteSignatures.yil,
      ByteSignatures.yik,
      ByteSignatures.yig,
      ByteSignatures.yih
    };
    Encodings = new Encoding[7]
    {
      Encoding.GetEncoding(1252),
      Encoding.BigEndianUnicode,
      Encoding.Unicode,
      Encoding.GetEncoding(12001),
      Encoding.UTF32,
      Encoding.UTF7,
      Encoding.UTF8
    };
    // Trial order: code page 1252, UTF-16 LE, UTF-7, UTF-16 BE, UTF-32 LE, then UTF-32 BE (code
    // page 12001).
    SlotOrder = new int[6]{ 0, 2, 5, 1, 4, 3 };
    LastIndex = Encodings.Length - 1;
    SecondLastIndex = LastIndex - 1;
  }
}
