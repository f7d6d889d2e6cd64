/*
 * Reads a block whose first 4 bytes give the byte length of the child records that follow. On
 * write it emits only an empty length.
 */
using System.IO;
namespace FenteRa
{
    internal class LengthPrefixedBlock : BinaryRecord
    {
		/// <summary>  
    /// 由子类实现，从指定的流中读取子对象。  
    /// </summary>  
    /// <param name="A_0">进行输入的二进制读取器。</param>  
    protected override void ReadItems(BinaryReader A_0)
	{
		uint num = A_0.ReadUInt32();
		// For example, a length of 12 read at position 100 ends the loop once the position reaches
		// 112.
		long num2 = A_0.BaseStream.Position + (long)((ulong)num);
		while (A_0.BaseStream.Position < num2)
		{
			new ChildRecord().Read(A_0);
		}
	}

		/// <summary>  
    /// 由子类实现，将对象写到指定的输出流。  
    /// </summary>  
    /// <param name="A_0">进行输出的二进制写入器。</param>  
    protected override void WriteItems(BinaryWriter A_0)
	{
		// Writes the int 0 as four bytes, which is an empty block.
		A_0.Write(0);
	}
    }
}
