/*
 * Fills a 16-byte record with a fixed start, then at offset 12 either element 2 of context.argj()
 * or 100 when argj() is null, and a flag byte at offset 14.
 */
using System;
internal class CellStyleRecord : PacketBase
{
    internal CellStyleRecord()
    {
        Tag((short) 2187 );
    }
    internal void WriteStyleFlags( WorkbookContext context) 
    {         
        Size((short) 16 );
        data = new byte[(int) Size()];
        data[0] = 139;
        data[1] = 8;           
        if (context.argj()==null )
            data[12] = 100;
        else System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort) context.argj()[2]), 0, (System.Array)data, 12, 2);
        // The flag byte starts at 64, PageLayout mode adds 1 and argn() adds 2, so both together
        // give 67.
        data[14]=64;                       
        if (context.argl() == Mode.PageLayout)
            data[14] |=1;             
        if (context.argn())
            data[14] |=2; 
    }
}
