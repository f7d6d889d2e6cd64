/*
 * Writes a record whose content never varies: a header with type 0xF11E followed by four 32-bit
 * words. The same bytes go either to a ChunkedStream or into a caller's buffer at startIndex,
 * which is then advanced. The size method returns payload plus header size, and the header
 * receives that total minus the header, which is the payload length.
 */
using System;
using System.Runtime.InteropServices;

partial class MemoryBlockRecord : Record
{
    public MemoryBlockRecord(ushort firstIndex, ushort lastIndex)
        : base(firstIndex, lastIndex)
    {
        
    }
    public override unsafe void __n5feceb66ffc86f38d952786c(ChunkedStream destination)
    {
        MemoryBlock s;
        // These words are constants, so every call writes the same 16-byte payload.
        s.Word0 = 0x0800000D;
        s.Word1 = 0x0800000C;
        s.Word2 = 0x08000017;
        s.Word3 = 0x100000F7;

        // The total size minus the header equals sizeof(MemoryBlock), so the header announces 16
        // bytes.
        BiffUtility.WriteRecord((ushort)0xF11E, Tag(), Flags(), __n5feceb66ffc86f38d952786c() - sizeof(RecordHeader2), destination);
        byte[] b = MemoryBlock.ToBytes(s);
        destination.WriteChunk(b, b.Length);
    }

    public override unsafe void __n5feceb66ffc86f38d952786c(byte[] buffer, ref int startIndex)
    {
        MemoryBlock s;
        s.Word0 = 0x0800000D;
        s.Word1 = 0x0800000C;
        s.Word2 = 0x08000017;
        s.Word3 = 0x100000F7;

        BiffUtility.WriteRecordToBuffer((ushort)0xF11E, Tag(), Flags(), __n5feceb66ffc86f38d952786c() - sizeof(RecordHeader2), buffer, ref startIndex);
        byte[] wmf = MemoryBlock.ToBytes(s);

        // The payload is copied at startIndex as left by the header write, and startIndex then
        // moves past its 16 bytes.
        Array.Copy(wmf, 0, buffer, startIndex, wmf.Length);
        startIndex +=  wmf.Length;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override unsafe int __n5feceb66ffc86f38d952786c()
    {
        // The four UInt32 words take 16 bytes, plus the header's size.
        return sizeof(MemoryBlock) + sizeof(RecordHeader2);
    }

    
    private partial struct MemoryBlock
    {
        public UInt32 Word0;
        public UInt32 Word1;
        public UInt32 Word2;
        public UInt32 Word3;


        [DllImport("kernel32", EntryPoint = "CopyMemory")]
        private static extern void CopyMemory(IntPtr Destination, IntPtr source, int Length);


        [System.Runtime.CompilerServices.SpecialName]
        static public unsafe int SizeOf()
        {
            return sizeof(MemoryBlock);

        }
    }
}
