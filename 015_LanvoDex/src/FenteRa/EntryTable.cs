/*
 * Maps long keys to EntryRecord values by supplying the per-key and per-value read and write
 * overrides for EntryTableBase. Keys go through LongCodec, and each value is read into a
 * fixed-size slot.
 */
using System.IO;
using System.Collections;
namespace FenteRa
{
    internal class EntryTable : EntryTableBase
    {
        internal EntryTable(long A_0) : base(A_0)
        {
            SetKeySize(4L);
        }
        
        [System.Runtime.CompilerServices.SpecialName]
        internal ArrayList GetKeys()
		{
			// Returns the table's own list rather than a copy, so any change the caller makes also
			// changes this table.
			return this.keyList;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal ArrayList GetValues()
		{
			return this.valueList;
		}

		/// <summary>  
		/// 从指定的输入流中读取键。  
		/// </summary>
		/// <param name="A_0">进行输入的二进制读取器。</param>
        protected override object ReadKey(BinaryReader A_0)
		{
			return LongCodec.ReadValue(A_0);
		}
		
		/// <summary>  
    /// 从指定的输入流中读取值。  
    /// </summary>
    /// <param name="A_0">进行输入的二进制读取器。</param>
    protected override object ReadValue(BinaryReader A_0)
    {
        long position = A_0.BaseStream.Position;
        EntryRecord spr = new EntryRecord();
        spr.Read(A_0);
        // Whatever EntryRecord.Read consumed, the stream is moved to the start position plus
        // ValueSize, so every value occupies one fixed slot.
        A_0.BaseStream.Position = position + this.ValueSize();
        return spr;
    }

		/// <summary>  
    /// 将键保存到指定的输出流。  
    /// </summary>  
    /// <param name="A_0">进行 IO 操作的二进制写入器。</param>  
    /// <param name="A_1">要写入的键。</param>  
    protected override void WriteKey(BinaryWriter A_0, object A_1)
    {
        // The key must be a boxed long, or the cast throws.
        LongCodec.WriteValue(A_0, (long)A_1);
    }

    /// <summary>  
    /// 将值保存到指定的输出流。  
    /// </summary>  
    /// <param name="A_0">进行 IO 操作的二进制写入器。</param>  
    /// <param name="A_1">要写入的值。</param>  
    protected override void WriteValue(BinaryWriter A_0, object A_1)
    {
        EntryRecord spr = (EntryRecord)A_1;
        spr.Write(A_0);
    }
    }
}
