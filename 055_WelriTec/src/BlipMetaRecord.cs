/*
 * Reads and writes a fixed layout in the same order both ways: two values through the
 * DataStructure helpers, then two single bytes.
 */
using System;
using WelriTec.Core;
using WelriTec.Core.Biff_Records.Structures;
using System.Runtime.InteropServices;

[CLSCompliant( false )]
[StructLayout( LayoutKind.Explicit )]
internal partial class BlipMetaRecord : DataStructure
{
    internal override int GetSize()
    {
        return 6;
    }

    internal override void __neec3542752978f9ed482b336( byte[] data, int offset )
    {
        ᜂ = DataStructure.ᜄ( data, ref offset );
        ᜃ = DataStructure.ᜄ( data, ref offset );
        ᜄ = data[ offset ];
        offset++;
        ᜅ = data[ offset ];
        offset++;
    }

    internal override int Serialize( byte[] buffer, int offset )
    {
        DataStructure.ᜀ( buffer, ref offset, ᜂ );
        DataStructure.ᜀ( buffer, ref offset, ᜃ );
        buffer[ offset ] = ᜄ;
        offset++;
        buffer[ offset ] = ᜅ;
        offset++;

        // Returns the constant size that GetSize reports, not the advanced offset.
        return 6;
    }
}
