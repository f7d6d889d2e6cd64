/*
 * Packs three booleans into data[0], not in argument order: the first sets 1, the third sets 2 and
 * the second sets 4.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

internal class OptionsRecord: PacketBase 
{
    internal OptionsRecord(bool A_0 , bool A_1 , bool A_2) 
    {
        Tag(4189);
        Size(2);
        data=new byte[2];
        if(A_0) {
            data[0]|=1;
        }
        if(A_2) {
            data[0]|=2;
        }
        if(A_1) {
            data[0]|=4;
        }
    }
}
