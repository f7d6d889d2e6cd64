/*
 * Loads and saves a table of 32-bit entries stored in whole blocks of the stream, with the shared
 * CompoundFileHeader holding the block count and the DIFAT fields. ReadItems finds each table
 * block through SectorChain.ExtractStream and appends its entries. WriteItems writes the entries,
 * then marker entries for the table's own blocks, and records the resulting counts back in the
 * header.
 */
using System;
using System.IO;
using System.Text;
internal class StreamRecordTable:ItemCollection3
{     
    private System.IO.Stream stream;   
    private CompoundFileHeader header;
    
    internal StreamRecordTable(System.IO.Stream stream,CompoundFileHeader header)
    {
        this.stream=stream;
        this.header=header;
    }

    internal void ReadItems()
    {
        byte[] buffer = new byte[BlockMath.BlockSize];
        ItemCollection3 chain = SectorChain.ExtractStream(this.stream,this.header.fatSectorCount,this.header.firstDifatSector,this.header.difatSectorCount);     
        System.IO.BinaryReader reader = new System.IO.BinaryReader(new System.IO.MemoryStream(buffer),Encoding.Unicode);
        for(uint sector=0;(long)sector<this.header.fatSectorCount;sector++)
        {
            this.stream.Position=BlockMath.BlockToOffset(chain.ghv(sector),true);
            this.stream.Read(buffer,0,BlockMath.BlockSize);
            // The reader wraps the same reused buffer, so its position must be reset to 0 to parse
            // each new block from its start.
            reader.BaseStream.Position=0;
            for(int entry = 0;entry<BlockMath.EntriesPerBlock;entry++)
            {
                Add(reader.ReadUInt32());	
            }           
        }
    }

    internal void DumpToLog()
    {
        using(System.IO.StreamWriter sw = new System.IO.StreamWriter(@"D:\x.log"))
        {
            for(int index=0;index<this.Count;index++)
            {
                sw.WriteLine(String.Format("{0} {1} 0x{2:X8}",index,this[index],this[index]));
            }
        }
    }
    
    internal void WriteItems()
    {
        System.IO.MemoryStream mw = this.ghw();	
        System.IO.BinaryWriter bw = new System.IO.BinaryWriter (this.stream, Encoding.Unicode);
        // This block number is taken before anything is written, so it marks where the table
        // starts; it is passed to WriteSectorChain.
        uint offset = BlockMath.OffsetToBlock(this.stream.Position,true);
        int itemCount = base.Count;
        int tableBlocks = BinaryHelper.FloorQuotient(itemCount,BlockMath.EntriesPerBlock);
        // The second pass adds the table's own blocks to the count, since each of those blocks
        // also needs an entry.
        tableBlocks = BinaryHelper.FloorQuotient(itemCount+tableBlocks,BlockMath.EntriesPerBlock);
        this.stream.Write(mw.GetBuffer(),0,(int)mw.Length);
        
        for(int l=0;l<tableBlocks;l++)
        {
            bw.Write(0xFFFFFFFDu);
        }
        
        // Above 109, extra difatSectors blocks are reserved and marked, and the count is
        // recomputed to cover them.
        int fatSectors=BinaryHelper.FloorQuotient(itemCount+tableBlocks,BlockMath.EntriesPerBlock);
        if(fatSectors>109)
        {
            int difatSectors=BinaryHelper.FloorQuotient(fatSectors-109,BlockMath.MaxIndex);
            for(int lx=0;lx<difatSectors;lx++)
            {
                bw.Write(0xFFFFFFFDu);
            }
            
            for(int zz=0;zz<difatSectors;zz++)
            {
                bw.Write(0xFFFFFFFCu);
            }
            
            fatSectors=BinaryHelper.FloorQuotient(itemCount+tableBlocks+difatSectors,BlockMath.EntriesPerBlock);
        }
        this.header.fatSectorCount = fatSectors;
        BlockMath.AlignWriter(bw);
        // The header is updated in place, so it reflects the new layout only after this call.
        SectorChain.WriteSectorChain(this.stream,offset,fatSectors,out this.header.firstDifatSector,out this.header.difatSectorCount);
    }    
}
