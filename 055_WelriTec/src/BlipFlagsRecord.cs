/*
 * Keeps one flag byte together with a RecordHeader created in the constructor. Reading takes only
 * the flag byte. Serialize writes that byte first and hands the following position to the header.
 * WriteHeader writes the byte and then three fields of the structure returned by the header's ᜃ().
 */
using System;
using WelriTec.Core.Biff_Records.Structures;
using System.Runtime.InteropServices;
using System.IO;

[CLSCompliant( false )]
[StructLayout( LayoutKind.Sequential )]
internal partial class BlipFlagsRecord : DataStructure
{
    internal BlipFlagsRecord()
    {
        ᜂ = new RecordHeader();
    }

    internal byte GetFlags()
    {
        return this.buu;
    }

    internal void SetFlags( byte value )
    {
        this.buu = value;
    }

    internal RecordHeader GetHeader()
    {
        return this.ᜂ;
    }

    internal override int GetSize()
    {
        return 13;
    }

    internal override void __neec3542752978f9ed482b336( byte[] data, int offset )
    {
        this.buu = data[ offset ];
        offset++;
    }

    internal override int Serialize(byte[] buffer, int offset)
    {
        buffer[ offset ] = this.buu;

        offset++;

        // The header starts one byte later, and its returned value is raised by one to count the
        // flag byte.
        return this.ᜂ.ᜀ( buffer, offset ) + 1;
    }

    internal void WriteHeader( BinaryWriter writer )
    {
        writer.Write( this.buu );
        LinkedStructure Red = this.ᜂ.ᜃ();
        writer.Write( Red.ᜁ );
        writer.Write( Red.ᜂ );
        writer.Write( Red.ᜃ );
    }
}
