/*
 * Builds a byte payload from a cell format. The alignment from Border2 picks the payload size and
 * a few fixed bytes, and five state checks set bits in one flag byte. WriteFont must be called to
 * fill data, because the constructor only sets the tag.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

internal class FontRecord2: PacketBase 
{
    internal FontRecord2() 
    {
        Tag(2155);
    }

    internal void WriteFont(CellFormat3 A_0) 
    {
        // General gets the short 16-byte payload. The other alignments need room for data[17]
        // alone (19 bytes) or for data[19] as well (21 bytes).
        HorizontalAlignment2 P_0=A_0.Border2();
        switch(P_0)
        {
            case HorizontalAlignment2.General:
            {
                Size(16);
                break;
            }
            case HorizontalAlignment2.Left:
            case HorizontalAlignment2.Justify:
            {
                Size(19);
                break;
            }
            case HorizontalAlignment2.Center:
            case HorizontalAlignment2.Right:
            case HorizontalAlignment2.Fill:
            {
                Size(21);
                break;
            }
        }
        data=new byte[((int)(Size())) ];
        data[0]=107;
        data[1]=8;
        data[12]=0;
        // Flag bits in data[12] are 1 frozen, 2 flagged, 4 enabled, 8 read-only and 16 required,
        // so flagged plus required gives 18.
        if(A_0.FrozenEffective()) 
        {
            data[12]|=1;
        }
        if(A_0.IsFlagged()) 
        {
            data[12]|=2;
        }
        if(A_0.EnabledEffective()) 
        {
            data[12]|=4;
        }
        if(A_0.ReadOnlyEffective()) 
        {
            data[12]|=8;
        }
        if(A_0.RequiredEffective()) 
        {
            data[12]|=16;
        }
        // General stops here, because its 16-byte payload has no room for the bytes at index 16
        // and above.
        if(A_0.Border2() == HorizontalAlignment2.General) 
        {
            return;
        }
        data[16]=1;
        HorizontalAlignment2 P_1=A_0.Border2();
        switch(P_1)
        {
            // data[14] is 1 when only data[17] is filled and 2 when data[19] is filled as well.
            case HorizontalAlignment2.Left:
            {
                data[14]=1;
                data[17]=32;
                break;
            }
            case HorizontalAlignment2.Center:
            {
                data[14]=2;
                data[17]=44;
                data[19]=32;
                break;
            }
            case HorizontalAlignment2.Right:
            {
                data[14]=2;
                data[17]=59;
                data[19]=32;
                break;
            }
            case HorizontalAlignment2.Fill:
            {
                data[14]=2;
                data[17]=46;
                data[19]=32;
                break;
            }
            case HorizontalAlignment2.Justify:
            {
                data[14]=1;
                data[17]=10;
                break;
            }
        }
    }
}
