/*
 * Declares enums for Win32 GDI and system constants: drawing direction, hatch styles, DIB
 * compression, message formatting flags, character sets, font pitch and family, graphics and
 * colour modes, world-transform modes, pen style parts, path point types and character
 * classification types. Most of these enums give every member an explicit value.
 */
using System;

namespace LanvoDex.Native
{
    internal enum AD_ANGLEDIRECTION
    {
        AD_COUNTERCLOCKWISE = 1,
        AD_CLOCKWISE  = 2
    }

    internal enum BS_BRUSH_HATCH_STYLE
    {
        HS_HORIZONTAL    = 0,      /* ----- */
        HS_VERTICAL      = 1,      /* ||||| */
        HS_FDIAGONAL     = 2,      /* \\\\\ */
        HS_BDIAGONAL     = 3,      /* ///// */
        HS_CROSS         = 4,      /* +++++ */
        HS_DIAGCROSS     = 5,      /* xxxxx */
    } ;

    internal enum DIB_COMPRESSION
    {
        BI_RGB = 0,
        BI_RLE8 = 1,
        BI_RLE4 = 2,
        BI_BITFIELDS = 3,
        BI_JPEG = 4,
        BI_PNG = 5
    } ;


    /// <summary>
    /// [Flags] is set, and each member is a separate bit, so members combine with |, such as
    /// AllocateBuffer | FromSystem = 0x1100.
    /// </summary>
    [Flags]
    internal enum FormatMessageFlags
    {

        AllocateBuffer = 0x00000100,
        IgnoreInserts = 0x00000200,
        FromString = 0x00000400,
        FromHmodule = 0x00000800,
        FromSystem = 0x00001000,
        ArgumentArray = 0x00002000
    } ;

    /// <summary>
    /// The charset values are not contiguous, so casting an arbitrary number can produce a value
    /// with no name.
    /// </summary>
    internal enum GDI_CHARSET
    {
        ANSI_CHARSET = 0,
        DEFAULT_CHARSET = 1,
        SYMBOL_CHARSET = 2,
        SHIFTJIS_CHARSET = 128,
        EASTEUROPE_CHARSET = 238,
        RUSSIAN_CHARSET = 204,
        MAC_CHARSET = 77
    };

    internal enum GDI_PITCH_AND_FAMILY
    {
        TMPF_FIXED_PITCH = 0x01,
        TMPF_VECTOR = 0x02,
        TMPF_TRUETYPE = 0x04,
        TMPF_DEVICE = 0x08,
        /// <summary>
        /// The family sits in bits 4 to 7 and the pitch flags in the low nibble; for example,
        /// TMPF_TRUETYPE | FF_SWISS = 0x04 | 0x20 = 0x24. FF_DONTCARE is 0, so it adds nothing to a
        /// combination.
        /// </summary>
        FF_DONTCARE = (0 << 4),
        FF_ROMAN = (1 << 4),
        FF_SWISS = (2 << 4),
        FF_MODERN = (3 << 4),
        FF_SCRIPT = (4 << 4),
        FF_DECORATIVE = (5 << 4)

    } ;

    internal enum GM_GraphicsMode
    {
        GM_COMPATIBLE = 1,
        GM_ADVANCED = 2
    } ;

    internal enum ICM_MODE
    {
        ICM_OFF = 1,
        ICM_ON = 2,
        ICM_QUERY = 3,
        ICM_DONE_OUTSIDEDC = 4
    } ;

    internal enum MWT_DATA
    {
        MWT_IDENTITY = 1,
        MWT_LEFTMULTIPLY = 2,
        MWT_RIGHTMULTIPLY = 3
    } ;

    internal enum PS_PEN_TYPE
    {
        /// <summary>
        /// Pen type, end cap and join use separate bit ranges, so one OR builds a full style; for
        /// example, PS_GEOMETRIC | PS_ENDCAP_FLAT | PS_JOIN_MITER = 0x12200. Each zero member is
        /// the value you get when that part is left out.
        /// </summary>
        PS_COSMETIC = 0x00000000,
        PS_GEOMETRIC = 0x00010000,
    } ;

    internal enum PS_PEN_CAP_STYLE
    {
        PS_ENDCAP_ROUND = 0x00000000,
        PS_ENDCAP_SQUARE = 0x00000100,
        PS_ENDCAP_FLAT = 0x00000200,
    } ;

    internal enum PS_PEN_JOIN_STYLE
    {
        PS_JOIN_ROUND = 0x00000000,
        PS_JOIN_BEVEL = 0x00001000,
        PS_JOIN_MITER = 0x00002000,
    } ;

    /// <summary>
    /// PT_MOVETO (0x06) contains the bits of both PT_LINETO and PT_BEZIERTO. Test a point type by
    /// masking out PT_CLOSEFIGURE and comparing with ==, because HasFlag(PT_LINETO) is also true
    /// for a move.
    /// </summary>
    [Flags]
    internal enum PT_POINT_TYPE : byte
    {
        PT_CLOSEFIGURE = 0x01,
        PT_LINETO = 0x02, 
        PT_BEZIERTO = 0x04,
        PT_MOVETO = 0x06
    } ;

    /// <summary>
    /// type value for <see cref="GetCharacterPlacement"/>.
    /// </summary>
    internal enum StringInfoCtype2 : ushort
    {
        /// <summary>
        /// C2_NOTAPPLICABLE is declared last but has value 0, so it is default(StringInfoCtype2).
        /// </summary>
        C2_LEFTTORIGHT          = 0x01,
        C2_RIGHTTOLEFT          = 0x02,
        C2_EUROPENUMBER         = 0x03,
        C2_EUROPESEPARATOR      = 0x04,
        C2_EUROPETERMINATOR     = 0x05,
        C2_ARABICNUMBER         = 0x06,
        C2_COMMONSEPARATOR      = 0x07,
        C2_BLOCKSEPARATOR       = 0x08,
        C2_SEGMENTSEPARATOR     = 0x09,
        C2_WHITESPACE           = 0x0A,
        C2_OTHERNEUTRAL         = 0x0B,
        // Used internally
        C2_NOTAPPLICABLE        = 0x00
    }

    /// <summary>
    /// value for <see cref="GetCharacterPlacement"/>.
    /// </summary>
    internal enum StringInfoType : uint
    {
	    /// <summary>
	    /// Each value is a single bit, so values can be OR'ed even though the enum has no [Flags]
	    /// attribute.
	    /// </summary>
	    CT_TYPE1	= 0x00000001,
	    CT_TYPE2	= 0x00000002,
	    CT_TYPE3	= 0x00000004
    }
}
