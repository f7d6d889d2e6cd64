/*
 * Static helpers that compare arrays element by element, format bytes as hex, binary-search an int
 * range, and fill or swap bytes. The private constructor keeps the class from being instantiated.
 */
using System.Text;

internal class ArrayUtilities
{
  private ArrayUtilities()
  {
  }

  public static bool CharArraysEqual(char[] first, char[] second)
  {
    // Arrays of different length are unequal before any element is compared.
    if (first.Length != second.Length)
      return false;
    int index = 0;
    while (index < first.Length)
    {
      if (first[index] != second[index])
        return false;
      checked { ++index; }
    }
    return true;
  }

  public static bool ByteArraysEqual(byte[] first, byte[] second)
  {
    if (first.Length != second.Length)
      return false;
    int index = 0;
    while (index < first.Length)
    {
      if (first[index] != second[index])
        return false;
      checked { ++index; }
    }
    return true;
  }

  public static bool FloatArraysEqual(float[] first, float[] second)
  {
    if (first.Length != second.Length)
      return false;
    int index = 0;
    while (index < first.Length)
    {
      // Elements compare with !=, so a NaN element makes the arrays unequal even to themselves.
      if (first[index] != second[index])
        return false;
      checked { ++index; }
    }
    return true;
  }

  public static string ToHexString(byte[] bytes)
  {
    return ArrayUtilities.ToHexString(bytes, 0, bytes.Length);
  }

  public static string ToHexString(byte[] bytes, int offset, int count)
  {
    StringBuilder stringBuilder = new StringBuilder();
    while (count > 0)
    {
      // Each byte becomes two uppercase hex digits, so bytes 0x0A, 0xFF give "0AFF". A count of
      // zero gives an empty string.
      stringBuilder.AppendFormat("{0:X2}", bytes[offset]);
      checked { ++offset; }
      --count;
    }
    return stringBuilder.ToString();
  }

  public static int BinarySearch(int[] array, int start, int length, int value)
  {
    int low = start;
    // high is inclusive, so start 2 and length 3 search indices 2 to 4.
    int high = start + length - 1;
    while (low <= high)
    {
      // >> binds looser than +, so this computes (low + high) / 2.
      int middle = low + high >> 1;
      int current = array[middle];
      if (current < value)
        low = middle + 1;
      else if (current > value)
        high = middle - 1;
      else
        return middle;
    }
    // When the value is absent, the result is the bitwise complement of its insertion point.
    // Searching 5 in {1,3,7} ends with low 2, so the method returns -3.
    return ~low;
  }

  public static void Fill(byte[] buffer, byte value, int offset, int count)
  {
    int index = 0;
    while (index < count)
    {
      // Writes buffer[offset] through buffer[offset + count - 1]. A count of zero or less writes
      // nothing.
      buffer[index + offset] = value;
      checked { ++index; }
    }
  }

  public static bool ArePrefixEqual(byte[] first, byte[] second, int length)
  {
    // Only the first length elements are compared, so length must not exceed either array's
    // length.
    int index = 0;
    while (index < length)
    {
      if (first[index] != second[index])
        return false;
      checked { ++index; }
    }
    return true;
  }

  public static void Swap(ref byte first, ref byte second)
  {
    byte temp = first;
    first = second;
    second = temp;
  }
}
