/*
 * Builds a 0x88F record for a table style: a 20-byte fixed part holding flags and the style count,
 * followed by the style name in UTF-16 when there is one.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.CompilerServices;

/// <summary>
/// 表样式 <br/> 
/// 0x88F(2191)
/// </summary>
internal class UnicodeStringRecord : PacketBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="UnicodeStringRecord"/> 
    ///  <param name="style">代被转换的<see cref="TableStyle"/></param>
    /// </summary>
    internal UnicodeStringRecord(TableStyle style)
    {
        Tag((short)0x88F);
        Size(20);
        if (style.ldm() != null)
        {
            // Encoding.Unicode takes 2 bytes per UTF-16 unit, so a five-character name gives 20 +
            // 2 * 5 = 30.
            Size((short)(Size() + (style.ldm().Length * 2)));
        }
        data = new byte[Size()];
        // Bytes 0 and 1 repeat the tag 0x088F in little-endian order.
        data[0] = 143;
        data[1] = 8;
        int flags = 0;
        if (style.ldl())
        {
            flags |= 2;
        }
        if (style.ldo())
        {
            flags |= 4;
        }
        data[12] = (byte)flags;
        StyleCollection2 styles = style.ldn();
        Array.Copy(BitConverter.GetBytes(styles.Count), 0, data, 14, 4);
        int offset = 20;
        if (style.ldm() != null)
        {
            Array.Copy(BitConverter.GetBytes(style.ldm().Length), 0, data, 18, 2);
            byte[] nameBytes = Encoding.Unicode.GetBytes(style.ldm());
            Array.Copy(nameBytes, 0, data, offset, nameBytes.Length);
        }
    }
}
