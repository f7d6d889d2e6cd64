/*
 * Declares the constants for glyph rendering: raster and load option bits, render and pixel modes,
 * outline curve tags and outline flags, numeric error codes, four-character glyph format tags,
 * slope states and fill orientation. The file holds only enum constants, with no methods or state.
 * The bit-flag enums give each member its own bit so callers can combine them with OR. The mode
 * enums count up from zero and end with a MAX member.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using LanvoDex.General.Paper.Font.Rendering.Renderers.Version1;
using System.Xml.XPath;

namespace LanvoDex.General.Paper.Font.Rendering.Renderers.Version1
{
    /// <summary>
    /// Each member is a single distinct bit, so flags can be OR-ed together; DEFAULT is 0, meaning
    /// no bit is set.
    /// </summary>
    internal enum FD_RASTER_FLAG
    {
        FD_RASTER_FLAG_DEFAULT = 0x0,
        FD_RASTER_FLAG_AA = 0x1,
        FD_RASTER_FLAG_DIRECT = 0x2,
        FD_RASTER_FLAG_CLIP = 0x4
    }

    /// <summary>
    /// Modes count up from 0 in declaration order, so FD_RENDER_MODE_MAX is 5, one past the last
    /// real mode, and can serve as an exclusive upper bound.
    /// </summary>
    internal enum FD_Render_Mode
    {
        FD_RENDER_MODE_NORMAL = 0,
        FD_RENDER_MODE_LIGHT,
        FD_RENDER_MODE_MONO,
        FD_RENDER_MODE_LCD,
        FD_RENDER_MODE_LCD_V,
        FD_RENDER_MODE_MAX
    }

    internal enum FD_CURVE_TAG : int
    {
        FD_CURVE_TAG_ON = 0x01,
        /// <summary>
        /// CONIC is 0, so a mask test cannot detect it; it is what remains when both the ON bit
        /// 0x01 and the CUBIC bit 0x02 are clear.
        /// </summary>
        FD_CURVE_TAG_CONIC = 0x00,
        FD_CURVE_TAG_CUBIC = 0x02,
        FD_CURVE_TAG_TOUCH_X = 0x08,
        FD_CURVE_TAG_TOUCH_Y = 0x10,
        /// <summary>
        /// 0x08 | 0x10 gives 0x18, both touch bits at once.
        /// </summary>
        FD_CURVE_TAG_TOUCH_BOTH =
            FD_CURVE_TAG_TOUCH_X |
            FD_CURVE_TAG_TOUCH_Y
    }

    /// <summary>
    /// Unknown_State is 0, so a new or zeroed TStates value starts in it.
    /// </summary>
    internal enum TStates
    {
        Unknown_State,
        Ascending_State,
        Descending_State,
        Flat_State
    }

    /// <summary>
    /// Codes are grouped by their high hex digit: 0x0_ and 0x1_ for arguments, files and glyph
    /// data, 0x2_ for handles, 0x3_ for drivers and extensions, 0x4_ for memory, 0x5_ for streams
    /// and frames, 0x6_ for the raster, 0x7_ for caches, 0x8_ and 0x9_ for instructions and tables,
    /// 0xA_ for syntax and stack, and 0xB_ for missing fields; FD_Err_Ok is 0.
    /// </summary>
    internal enum errortype
    {
        FD_Err_Ok = 0x00,

        FD_Err_Cannot_Open_Resource = 0x01,
        FD_Err_Unknown_File_Format = 0x02,
        FD_Err_Invalid_File_Format = 0x03,
        FD_Err_Invalid_Version = 0x04,
        FD_Err_Lower_Module_Version = 0x05,
        FD_Err_Invalid_Argument = 0x06,
        FD_Err_Unimplemented_Feature = 0x07,
        FD_Err_Invalid_Table = 0x08,
        FD_Err_Invalid_Offset = 0x09,
        /// <summary>
        /// The codes jump from 0x09 to 0x10, so 0x0A through 0x0F have no name.
        /// </summary>
        FD_Err_Invalid_Glyph_Index = 0x10,
        FD_Err_Invalid_Character_Code = 0x11,
        FD_Err_Invalid_Glyph_Format = 0x12,
        FD_Err_Cannot_Render_Glyph = 0x13,
        FD_Err_Invalid_Outline = 0x14,
        FD_Err_Invalid_Composite = 0x15,
        FD_Err_Too_Many_Hints = 0x16,
        FD_Err_Invalid_Pixel_Size = 0x17,

        FD_Err_Invalid_Handle = 0x20,
        FD_Err_Invalid_Library_Handle = 0x21,
        FD_Err_Invalid_Driver_Handle = 0x22,
        FD_Err_Invalid_Face_Handle = 0x23,
        FD_Err_Invalid_Size_Handle = 0x24,
        FD_Err_Invalid_Slot_Handle = 0x25,
        FD_Err_Invalid_CharMap_Handle = 0x26,
        FD_Err_Invalid_Cache_Handle = 0x27,
        FD_Err_Invalid_Stream_Handle = 0x28,

        FD_Err_Too_Many_Drivers = 0x30,
        FD_Err_Too_Many_Extensions = 0x31,

        FD_Err_Out_Of_Memory = 0x40,
        FD_Err_Unlisted_Object = 0x41,

        FD_Err_Cannot_Open_Stream = 0x51,
        FD_Err_Invalid_Stream_Seek = 0x52,
        FD_Err_Invalid_Stream_Skip = 0x53,
        FD_Err_Invalid_Stream_Read = 0x54,
        FD_Err_Invalid_Stream_Operation = 0x55,
        FD_Err_Invalid_Frame_Operation = 0x56,
        FD_Err_Nested_Frame_Access = 0x57,
        FD_Err_Invalid_Frame_Read = 0x58,

        FD_Err_Raster_Uninitialized = 0x60,
        FD_Err_Raster_Corrupted = 0x61,
        FD_Err_Raster_Overflow = 0x62,
        FD_Err_Raster_Negative_Height = 0x63,

        FD_Err_Too_Many_Caches = 0x70,

        FD_Err_Invalid_Opcode = 0x80,
        FD_Err_Too_Few_Arguments = 0x81,
        FD_Err_Stack_Overflow = 0x82,
        FD_Err_Code_Overflow = 0x83,
        FD_Err_Bad_Argument = 0x84,
        FD_Err_Divide_By_Zero = 0x85,
        FD_Err_Invalid_Reference = 0x86,
        FD_Err_Debug_OpCode = 0x87,
        FD_Err_ENDF_In_Exec_Stream = 0x88,
        FD_Err_Nested_DEFS = 0x89,
        FD_Err_Invalid_CodeRange = 0x8A,
        FD_Err_Execution_Too_Long = 0x8B,
        FD_Err_Too_Many_Function_Defs = 0x8C,
        FD_Err_Too_Many_Instruction_Defs = 0x8D,
        FD_Err_Table_Missing = 0x8E,
        FD_Err_Horiz_Header_Missing = 0x8F,
        FD_Err_Locations_Missing = 0x90,
        FD_Err_Name_Table_Missing = 0x91,
        FD_Err_CMap_Table_Missing = 0x92,
        FD_Err_Hmtx_Table_Missing = 0x93,
        FD_Err_Post_Table_Missing = 0x94,
        FD_Err_Invalid_Horiz_Metrics = 0x95,
        FD_Err_Invalid_CharMap_Format = 0x96,
        FD_Err_Invalid_PPem = 0x97,
        FD_Err_Invalid_Vert_Metrics = 0x98,
        FD_Err_Could_Not_Find_Context = 0x99,
        FD_Err_Invalid_Post_Table_Format = 0x9A,
        FD_Err_Invalid_Post_Table = 0x9B,

        FD_Err_Syntax_Error = 0xA0,
        FD_Err_Stack_Underflow = 0xA1,
        FD_Err_Ignore = 0xA2,

        FD_Err_Missing_Startfont_Field = 0xB0,
        FD_Err_Missing_Font_Field = 0xB1,
        FD_Err_Missing_Size_Field = 0xB2,
        FD_Err_Missing_Chars_Field = 0xB3,
        FD_Err_Missing_Startchar_Field = 0xB4,
        FD_Err_Missing_Encoding_Field = 0xB5,
        FD_Err_Missing_Bbx_Field = 0xB6
    }

    internal enum FD_Glyph_Format
    {
        FD_GLYPH_FORMAT_NONE = 0x0,

        /// <summary>
        /// Four ASCII characters are packed with the first in the top byte; for example,
        /// 'b','i','t','s' for BITMAP gives 0x62697473. Every character is below 0x80, so each
        /// value stays positive in an int.
        /// </summary>
        FD_GLYPH_FORMAT_COMPOSITE = ('c' << 24) | ('o' << 16) | ('m' << 8) | 'p',
        FD_GLYPH_FORMAT_BITMAP = ('b' << 24) | ('i' << 16) | ('t' << 8) | 's',
        FD_GLYPH_FORMAT_OUTLINE = ('o' << 24) | ('u' << 16) | ('t' << 8) | 'l',
        FD_GLYPH_FORMAT_PLOTTER = ('p' << 24) | ('l' << 16) | ('o' << 8) | 't',
    }

    /// <summary>
    /// Modes are numbered from 0 in order, so FD_PIXEL_MODE_MAX is 7, one past the last real mode.
    /// </summary>
    internal enum FD_Pixel_Mode
    {
        FD_PIXEL_MODE_NONE = 0,
        FD_PIXEL_MODE_MONO,
        FD_PIXEL_MODE_GRAY,
        FD_PIXEL_MODE_GRAY2,
        FD_PIXEL_MODE_GRAY4,
        FD_PIXEL_MODE_LCD,
        FD_PIXEL_MODE_LCD_V,
        FD_PIXEL_MODE_MAX
    }

    /// <summary>
    /// Each flag is a single bit that can be OR-ed with the others; DEFAULT is the empty set, and
    /// 0x100 has no member.
    /// </summary>
    internal enum FD_LOAD : int
    {
        FD_LOAD_DEFAULT = 0x0,
        FD_LOAD_NO_SCALE = 0x1,
        FD_LOAD_NO_HINTING = 0x2,
        FD_LOAD_RENDER = 0x4,
        FD_LOAD_NO_BITMAP = 0x8,
        FD_LOAD_VERTICAL_LAYOUT = 0x10,
        FD_LOAD_FORCE_AUTOHINT = 0x20,
        FD_LOAD_CROP_BITMAP = 0x40,
        FD_LOAD_PEDANTIC = 0x80,
        FD_LOAD_IGNORE_GLOBAL_ADVANCE_WIDTH = 0x200,
        FD_LOAD_NO_RECURSE = 0x400,
        FD_LOAD_IGNORE_TRANSFORM = 0x800,
        FD_LOAD_MONOCHROME = 0x1000,
        FD_LOAD_LINEAR_DESIGN = 0x2000,
        FD_LOAD_SBITS_ONLY = 0x4000,
        FD_LOAD_NO_AUTOHINT = 0x8000,
    }

    /// <summary>
    /// These are bit flags; after 0x08 the values jump to 0x100 and 0x200, so 0x10 through 0x80
    /// have no name.
    /// </summary>
    internal enum FD_OUTLINE
    {
        FD_OUTLINE_NONE = 0,
        FD_OUTLINE_OWNER = 1,
        FD_OUTLINE_EVEN_ODD_FILL = 2,
        FD_OUTLINE_REVERSE_FILL = 4,
        FD_OUTLINE_IGNORE_DROPOUTS = 8,
        FD_OUTLINE_HIGH_PRECISION = 0x100,
        FD_OUTLINE_SINGLE_PASS = 0x200
    }

    internal enum FD_Orientation
    {
        FD_ORIENTATION_TRUETYPE = 0,
        FD_ORIENTATION_POSTSCRIPT = 1,
        /// <summary>
        /// These two names alias 0 and 1, so Enum.ToString on those values may return either name.
        /// </summary>
        FD_ORIENTATION_FILL_RIGHT = FD_ORIENTATION_TRUETYPE,
        FD_ORIENTATION_FILL_LEFT = FD_ORIENTATION_POSTSCRIPT
    };
}
