/*
 * Stores one string as both ASCII and UTF-16 byte arrays, built from a string or parsed from a
 * stream's bytes. Parsing scans for a four-byte marker and takes the bytes before it as ASCII and
 * the bytes after it as UTF-16. WriteTo lays both arrays around the marker in a buffer sized by
 * ComputeSize.
 */
using System;
using System.Text;
using WelriTec;

internal class DualEncodedText : BinaryHelper
{
  private const int Reserved = 0;
  /// <summary>
  /// Four-byte value that separates the ASCII part from the UTF-16 part in serialized data.
  /// </summary>
  private const int Marker = -858997829;
  private const int MarkerSize = 4;
  private byte[] asciiBytes;
  private byte[] unicodeBytes;

  private string text;
  internal override int ComputeSize()
  {
    if (asciiBytes == null)
      return 0;
    if (unicodeBytes == null)
      return 0;
    // Size is zero until both arrays exist; otherwise both payloads plus the marker and eight
    // extra bytes.
    return asciiBytes.Length + unicodeBytes.Length + 4 + 8;
  }

  internal DualEncodedText(NamedStream _param1)
  {
    // The whole stream is read into one buffer, and parsing starts at offset zero.
    byte[] numArray = new byte[_param1.Length];
    _param1.Read(numArray, 0, numArray.Length);
    LoadFromBytesAt(numArray, 0);
  }

  internal DualEncodedText(string _param1)
  {
    text = _param1;
    ASCIIEncoding asciiEncoding = new ASCIIEncoding();
    UnicodeEncoding unicodeEncoding = new UnicodeEncoding();
    asciiBytes = asciiEncoding.GetBytes(text);
    unicodeBytes = unicodeEncoding.GetBytes(text);
  }

  internal override void LoadFromBytesAt(byte[] _param1, int _param2)
  {
    int index1 = 0;
    int num2 = _param1.Length;
    bool markerFound = false;
    for (int index2 = 0; index2 + MarkerSize <= num2; ++index2)
    {
      // After the first read, the position steps back three bytes before each read, so successive
      // reads overlap while searching.
      if (index1 > 0)
        index1 -= 3;
      int num3 = BinaryHelper.inv(_param1, ref index1);
      if (num3 == -858997829)
      {
        markerFound = true;
        break;
      }
    }
    // No marker, or a position outside the buffer, rejects the data.
    if (!markerFound || index1 < MarkerSize || index1 > num2)
      throw new ArgumentException("Marker not found in the data.", "_param1");
    byte[] numArray;
    numArray = new byte[index1 - 4];
    int dest2_1 = 0;
    asciiBytes = BinaryHelper.__n5feceb66ffc86f38d952786c(_param1, index1 - 4, ref dest2_1);
    int dest2_2 = dest2_1 + 4;
    // For a 12-byte buffer with index1 at 8, the ASCII part is 4 bytes and the UTF-16 part is 12 -
    // 4 - 4 = 4 bytes.
    int num5 = _param1.Length - numArray.Length - 4;
    unicodeBytes = BinaryHelper.__n5feceb66ffc86f38d952786c(_param1, num5, ref dest2_2);
  }

  internal override int CopyToBuffer(byte[] _param1, int _param2)
  {
    throw new NotImplementedException(BookmarkStart.b("", 8));
  }

  internal void WriteTo(CompoundFileStream _param1)
  {
    // Buffer is filled as a two-byte slot starting with a length byte, the ASCII bytes, a two-byte
    // gap, the marker, another two-byte slot, then the UTF-16 bytes.
    byte[] numArray = new byte[ComputeSize()];
    int _param2 = 0;
    numArray[_param2] = (byte) asciiBytes.Length;
    int num1 = _param2 + 2;
    BinaryHelper.__n5feceb66ffc86f38d952786c(numArray, ref num1, asciiBytes);
    int _param3 = num1 + 2;
    BinaryHelper.__n5feceb66ffc86f38d952786c(numArray, ref _param3, BitConverter.GetBytes(-858997829));
    numArray[_param3] = (byte) asciiBytes.Length;
    int num2 = _param3 + 2;
    BinaryHelper.__n5feceb66ffc86f38d952786c(numArray, ref num2, unicodeBytes);
    _param1.Write(numArray, 0, numArray.Length);
  }
}
