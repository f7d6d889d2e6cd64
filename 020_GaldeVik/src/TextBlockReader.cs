/*
 * Reads a count whose bit width comes from sprិ.ᜀ(4, version), then that many 8-bit characters. It
 * appends them to result, adds them to segments and always returns 0.
 */
using System.Collections;
using System.Text;

internal class TextBlockReader : BaseEncoder
{
  public int ReadString(BitStreamReader reader, ref int position, ref StringBuilder result, int mode, int version, ref bool flag, ref ArrayList segments)
  {
    int num = reader.ReadBits(sprិ.ᜀ(4, version));
    char[] chArray = new char[num];
    for (int index = 0; index < num; ++index)
      chArray[index] = (char) reader.ReadBits(8);
    result.Append(new string(chArray));
    segments.Add((object) chArray);
    return 0;
  }
}
