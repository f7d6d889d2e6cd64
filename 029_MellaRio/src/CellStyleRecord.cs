using System;
internal class CellStyleRecord : PacketBase
{
    internal CellStyleRecord()
    {
        ftx((short) 2187 );
    }
    internal void WriteStyleFlags( WorkbookContext context) 
    {         
        ftt((short) 16 );
        ftp = new byte[(int) fts()];
        ftp[0] = 139;
        ftp[1] = 8;           
        if (context.argj()==null )
            ftp[12] = 100;
        else System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort) context.argj()[2]), 0, (System.Array)ftp, 12, 2);
        ftp[14]=64;                       
        if (context.argl() == Mode.PageLayout)
            ftp[14] |=1;             
        if (context.argn())
            ftp[14] |=2; 
    }
}
