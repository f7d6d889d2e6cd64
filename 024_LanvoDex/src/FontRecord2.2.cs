/*
 * Reads and writes a fixed binary font header record and exposes its visibility and style bits as
 * typed values. ReadFrom accepts only version 0x00010000 and one magic value, then reads the other
 * fields in a fixed order. WriteTo emits the same fields in the same order, so a record read and
 * written back keeps its layout.
 */
using System;
using System.Drawing;

internal class FontRecord2 : StyleBase
{
    internal bool Visible
    {
        get
        {
        	// Zero means visible, and any nonzero stored value, not only 1, reads as hidden.
        	return visibilityFlag == 0;
        }
        set
        {
            visibilityFlag = (short)(value ? 0 : 1);
        }
    }

    /// <summary>
    /// Einstellungen des Zeichensatzes.
    /// </summary>
    internal FontStyle TextStyle
    {
        get
        {
            FontStyle f = FontStyle.Regular;
            // Only the low three bits count: for styleFlags 0x05, bits 0 and 2 are set, giving
            // Bold | Underline, and higher bits are ignored.
            f |= ( (styleFlags & 0x01) == 0 ? 0 : FontStyle.Bold );
            f |= ( (styleFlags & 0x02) != 0 ? FontStyle.Italic : 0 );
            f |= ( (styleFlags & 0x04) != 0 ? FontStyle.Underline : 0 );
            return f;
        }
    }

    /// <summary>
    /// Erstellt ein neues Zeichensatz-Objekt.
    /// </summary>
    internal static FontRecord2 ReadFrom( ValueReader reader )
    {
        FontRecord2 f = new FontRecord2();
        f.version = reader.ReadUInt32();
        // The version decides the layout of the next three fields, so an unknown version throws
        // before anything else is read.
        switch ( f.version )
        {
        case 0x00010000:
            f.revision = reader.ReadUInt32();
            f.checksumAdjustment = reader.ReadUInt32();
            f.magicNumber = reader.ReadUInt32();
            break;
        default:
            throw new NotSupportedException(
                "Format " + f.version.ToString( "X8" ) + " is not yet implemented." );
        }

        // A mismatch throws, so no partly filled record is ever returned.
        if ( f.magicNumber != 0x5F0F3CF5 )
        {
            // Ungültiges FONT-Format
            throw new NotSupportedException( "Invalid font format." );
        }
        f.flags              = reader.ReadUInt16();
        f.unitsPerEm         = reader.ReadUInt16();
        f.created            = reader.ReadInt64();
        f.modified           = reader.ReadInt64();
        f.minX               = reader.ReadInt16();
        f.minY               = reader.ReadInt16();
        f.maxX               = reader.ReadInt16();
        f.maxY               = reader.ReadInt16();
        f.styleFlags         = reader.ReadUInt16();
        f.lowestPpem         = reader.ReadUInt16();
        f.directionHint      = reader.ReadInt16();
        f.visibilityFlag     = reader.ReadInt16();
        f.glyphFormat        = reader.ReadInt16();
        return f;
    }

    /// <summary>
    /// Schreibt die Daten der Klasse in ein binäres Objekt.
    /// </summary>
    internal override void WriteTo( ArchiveWriter writer )
    {
        // The field order here must stay identical to ReadFrom, or written records will not read
        // back.
        writer.Write     ( version );
        writer.Write     ( revision );
        writer.Write     ( checksumAdjustment );
        writer.Write     ( magicNumber );

        writer.WriteUInt16( (int)flags );
        writer.WriteUInt16( (int)unitsPerEm );
        writer.Write     ( created );
        writer.Write     ( modified );
        writer.WriteInt16( minX );
        writer.WriteInt16( minY );
        writer.WriteInt16( maxX );
        writer.WriteInt16( maxY );
        writer.WriteUInt16( (int)styleFlags );
        writer.WriteUInt16( (int)lowestPpem );
        writer.WriteInt16( directionHint );
        writer.WriteInt16( visibilityFlag );
        writer.WriteInt16( glyphFormat );
    }
}
