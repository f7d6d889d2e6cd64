/*
 * Fills a 34-byte payload whose last 32 bytes start with all 256 bits set; ClearBit turns single
 * bits off.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

internal class RowBitmapRecord: PacketBase 
{
    internal RowBitmapRecord() 
    {
        Tag(171);
        Size(34);
        data=new byte[34];
        data[0]=32;
        data[1]=0;
        int P_0=2;
        while(P_0<34) 
        {
            data[P_0]=255;
            P_0++;
        }
    }

    /// <summary>
    /// Clears by subtraction, which equals clearing only while the bit is still set. Index 10
    /// reaches data[3] with mask 4.
    /// </summary>
    internal void ClearBit(byte A_0) 
    {
        byte P_0=(((byte)((A_0/8))));
        byte P_1=(((byte)((A_0%8))));
        byte P_2=(((byte)((((1)))<<P_1)));
        data[2+P_0]=(((byte)((data[2+P_0]-P_2))));
    }
}
