/*
 * Reads and writes a 16-bit tag followed by data handled by a TagCodec. The tag is handed to the
 * codec before the codec reads.
 */
using System.Drawing.Drawing2D;
using System.IO;
namespace FenteRa
{
    internal class TaggedHeader : BinaryRecord
    {

        private ushort tag;
        private TagCodec tagCodec=new TagCodec();

		    /// <summary>  
    /// 由子类实现，从指定的流中读取对象。  
    /// </summary>  
    /// <param name="A_0">进行输入的二进制读取器。</param>  
    protected override void ReadTag(BinaryReader A_0)
    {
        this.tag = A_0.ReadUInt16();
        // The codec receives the tag before its Read call, so this order must be kept.
        this.tagCodec.SetTag((int)this.tag);
        this.tagCodec.Read(A_0);
    }

		    /// <summary>  
    /// 由子类实现，将对象写到指定的输出流。  
    /// </summary>  
    /// <param name="A_0">进行输出的二进制写入器。</param>  
    protected override void WriteTag(BinaryWriter A_0)
    {
        // Writes the tag as a ushort, matching ReadUInt16, and then the codec data in the same
        // order as the read.
        A_0.Write(this.tag);
        this.tagCodec.Write(A_0);
    }
    }
}
