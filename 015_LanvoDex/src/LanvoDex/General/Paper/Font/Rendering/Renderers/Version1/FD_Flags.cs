/*
 * Constant sets for the version 1 glyph renderer: load options, render modes, outline flags,
 * raster flags, curve point tags and glyph formats. None of these enums carries [Flags], but C#
 * still allows | and & on them, so combined values work as integers even though ToString prints
 * them as plain numbers.
 */
using System;

namespace LanvoDex.General.Paper.Font.Rendering.Renderers.Version1
{
    /// <summary>
    /// Int32-based load options, where every member except DEFAULT is a single bit and 0x100 is
    /// left unassigned; for example NO_SCALE | NO_HINTING gives 0x3.
    /// </summary>
    internal enum FD_LOAD :Int32
    {
    /// <summary>
    /// DEFAULT is zero, so (x &amp; FD_LOAD_DEFAULT) is always zero; test for it with equality
    /// instead.
    /// </summary>
    FD_LOAD_DEFAULT                      =         0x0,
    FD_LOAD_NO_SCALE                      =         0x1,
    FD_LOAD_NO_HINTING                    =         0x2,
    FD_LOAD_RENDER                        =         0x4,
    FD_LOAD_NO_BITMAP                     =         0x8,
    FD_LOAD_VERTICAL_LAYOUT           =         0x10,
    FD_LOAD_FORCE_AUTOHINT           =         0x20,
    FD_LOAD_CROP_BITMAP               =         0x40,
    FD_LOAD_PEDANTIC                  =         0x80,
    FD_LOAD_IGNORE_GLOBAL_ADVANCE_WIDTH =     0x200,
    FD_LOAD_NO_RECURSE                =         0x400,
    FD_LOAD_IGNORE_TRANSFORM          =         0x800,
    FD_LOAD_MONOCHROME                =         0x1000,
    FD_LOAD_LINEAR_DESIGN             =         0x2000,
    FD_LOAD_SBITS_ONLY                =         0x4000,
    FD_LOAD_NO_AUTOHINT               =         0x8000
    }

    /// <summary>
    /// Modes are numbered implicitly from 0 to 4, which makes FD_RENDER_MODE_MAX equal 5, the count
    /// of real modes, usable as an exclusive upper bound.
    /// </summary>
    internal enum FD_Render_Mode
    {
    FD_RENDER_MODE_NORMAL      =  0,
    FD_RENDER_MODE_LIGHT      ,
    FD_RENDER_MODE_MONO       ,
    FD_RENDER_MODE_LCD        ,
    FD_RENDER_MODE_LCD_V      ,
    FD_RENDER_MODE_MAX        
    }

    /// <summary>
    /// Outline flags are single bits 0x1 to 0x8 followed by 0x100 and 0x200, and NONE is zero.
    /// </summary>
    internal enum FD_OUTLINE
    {
    FD_OUTLINE_NONE            =      0x0,
    FD_OUTLINE_OWNER           =      0x1,
    FD_OUTLINE_EVEN_ODD_FILL  =      0x2,
    FD_OUTLINE_REVERSE_FILL    =      0x4,
    FD_OUTLINE_IGNORE_DROPOUTS =      0x8,
    FD_OUTLINE_HIGH_PRECISION =      0x100,
    FD_OUTLINE_SINGLE_PASS    =      0x200

    }

    internal enum FD_RASTER_FLAG
    {
    FD_RASTER_FLAG_DEFAULT   =       0x0,
    FD_RASTER_FLAG_AA        =       0x1,
    FD_RASTER_FLAG_DIRECT    =       0x2,
    FD_RASTER_FLAG_CLIP      =       0x4
    }

    /// <summary>
    /// ON is bit 0 while CONIC is zero, so on-curve versus off-curve is read from (tag &amp; 1).
    /// CUBIC sets bit 1 with bit 0 clear.
    /// </summary>
    internal enum FD_CURVE_TAG
    {
    FD_CURVE_TAG_ON           =     0x01,// on-curve point.

    FD_CURVE_TAG_CONIC        =     0x00,// control point, off-curve in outline.

    FD_CURVE_TAG_CUBIC        =     0x02,// control points,  off-curve in outline.

    FD_CURVE_TAG_TOUCH_X      =  0x08,// `1' if point is touching x major axis.
    FD_CURVE_TAG_TOUCH_Y      =  0x10,// `1' if point is touching y major axis.
    /// <summary>
    /// TOUCH_BOTH is 0x08 | 0x10, so test each axis bit on its own; equality with TOUCH_X fails
    /// when both bits are set.
    /// </summary>
    FD_CURVE_TAG_TOUCH_BOTH =  0x18 // indicates that point is touching both 
                                    //   major axis.
    }

    /// <summary>
    /// Glyph formats are distinct 32-bit constants, not bit flags, so compare them by equality;
    /// NONE is zero.
    /// </summary>
    internal enum FD_Glyph_Format
    {
    FD_GLYPH_FORMAT_NONE       =    0x00000000,

    FD_GLYPH_FORMAT_COMPOSITE  =    0x636F6D70,

    FD_GLYPH_FORMAT_BITMAP    = 0x62697473,

    FD_GLYPH_FORMAT_OUTLINE   =  0x6F75746C,

    FD_GLYPH_FORMAT_PLOTTER   =  0x706C6F74
    }
}
