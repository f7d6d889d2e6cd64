/*
 * Encodes chart options as a 4-byte payload. Shadow sets bit 1 and Reversed sets bit 2 of data[0],
 * and data[2] is always 18.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

internal class FormatRecord6: PacketBase 
{
    internal FormatRecord6(ChartOptions A_0) 
    {
        Tag(4160);
        Size(4);
        data=new byte[4];
        if(A_0.Shadow()) {
            data[0]=1;
        }
        if(A_0.Reversed()) {
            data[0]|=2;
        }
        data[2]=18;
    }
}
