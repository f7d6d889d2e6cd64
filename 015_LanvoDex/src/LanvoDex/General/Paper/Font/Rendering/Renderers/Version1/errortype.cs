/*
 * Error codes for the version 1 renderer, grouped by high hex digit: general (0x0), glyph and
 * character (0x1), handles (0x2), driver and extension limits (0x3), memory and objects (0x4),
 * streams and frames (0x5), raster (0x6), caches (0x7), instructions and tables (0x8 to 0x9),
 * syntax (0xA) and missing fields (0xB). FD_Err_Ok is zero, so default(errortype) reads as
 * success.
 */
namespace LanvoDex.General.Paper.Font.Rendering.Renderers.Version1
{
    /// <summary>
    /// Values are sparse, with gaps such as 0x0A to 0x0F and 0x18 to 0x1F left unassigned. Looping
    /// from 0 to the last value, or casting an arbitrary int, can therefore produce an undefined
    /// member; Enum.IsDefined checks this.
    /// </summary>
    internal enum errortype
    {
    FD_Err_Ok                             = 0x00,
    FD_Err_Cannot_Open_Resource           = 0x01,
    FD_Err_Unknown_File_Format            = 0x02,
    FD_Err_Invalid_File_Format            = 0x03,
    FD_Err_Invalid_Version                = 0x04,
    FD_Err_Lower_Module_Version           = 0x05,
    FD_Err_Invalid_Argument               = 0x06,
    FD_Err_Unimplemented_Feature          = 0x07,
    FD_Err_Invalid_Table                  = 0x08,
    FD_Err_Invalid_Offset                 = 0x09,
    /// <summary>
    /// This block restarts at 0x10 right after 0x09, so 0x10 is 16 and not 10 even though the hex
    /// steps read like decimal.
    /// </summary>
    FD_Err_Invalid_Glyph_Index            = 0x10,
    FD_Err_Invalid_Character_Code         = 0x11,
    FD_Err_Invalid_Glyph_Format           = 0x12,
    FD_Err_Cannot_Render_Glyph            = 0x13,
    FD_Err_Invalid_Outline                = 0x14,
    FD_Err_Invalid_Composite              = 0x15,
    FD_Err_Too_Many_Hints                 = 0x16,
    FD_Err_Invalid_Pixel_Size             = 0x17,
    /// <summary>
    /// Handle codes run from 0x20 to 0x28, one per handle kind.
    /// </summary>
    FD_Err_Invalid_Handle                 = 0x20,
    FD_Err_Invalid_Library_Handle         = 0x21,
    FD_Err_Invalid_Driver_Handle          = 0x22,
    FD_Err_Invalid_Face_Handle            = 0x23,
    FD_Err_Invalid_Size_Handle            = 0x24,
    FD_Err_Invalid_Slot_Handle            = 0x25,
    FD_Err_Invalid_CharMap_Handle         = 0x26,
    FD_Err_Invalid_Cache_Handle           = 0x27,
    FD_Err_Invalid_Stream_Handle          = 0x28,
    FD_Err_Too_Many_Drivers               = 0x30,
    FD_Err_Too_Many_Extensions            = 0x31,
    FD_Err_Out_Of_Memory                  = 0x40,
    FD_Err_Unlisted_Object                = 0x41,
    /// <summary>
    /// Stream codes begin at 0x51, leaving 0x50 unused.
    /// </summary>
    FD_Err_Cannot_Open_Stream             = 0x51,
    FD_Err_Invalid_Stream_Seek            = 0x52,
    FD_Err_Invalid_Stream_Skip            = 0x53,
    FD_Err_Invalid_Stream_Read            = 0x54,
    FD_Err_Invalid_Stream_Operation       = 0x55,
    FD_Err_Invalid_Frame_Operation        = 0x56,
    FD_Err_Nested_Frame_Access            = 0x57,
    FD_Err_Invalid_Frame_Read             = 0x58,
    /// <summary>
    /// Raster codes occupy 0x60 to 0x63.
    /// </summary>
    FD_Err_Raster_Uninitialized           = 0x60,
    FD_Err_Raster_Corrupted               = 0x61,
    FD_Err_Raster_Overflow                = 0x62,
    FD_Err_Raster_Negative_Height         = 0x63,
    FD_Err_Too_Many_Caches                = 0x70,
    /// <summary>
    /// The 0x80 block runs on past 0x8D into the table-missing codes at 0x8E and 0x8F and then
    /// continues through 0x9B. A range check on the high digit alone therefore does not separate
    /// instruction errors from table errors.
    /// </summary>
    FD_Err_Invalid_Opcode                 = 0x80,
    FD_Err_Too_Few_Arguments              = 0x81,
    FD_Err_Stack_Overflow                 = 0x82,
    FD_Err_Code_Overflow                  = 0x83,
    FD_Err_Bad_Argument                   = 0x84,
    FD_Err_Divide_By_Zero                 = 0x85,
    FD_Err_Invalid_Reference              = 0x86,
    FD_Err_Debug_OpCode                   = 0x87,
    FD_Err_ENDF_In_Exec_Stream            = 0x88,
    FD_Err_Nested_DEFS                    = 0x89,
    FD_Err_Invalid_CodeRange              = 0x8A,
    FD_Err_Execution_Too_Long             = 0x8B,
    FD_Err_Too_Many_Function_Defs         = 0x8C,
    FD_Err_Too_Many_Instruction_Defs      = 0x8D,
    FD_Err_Table_Missing                  = 0x8E,
    FD_Err_Horiz_Header_Missing           = 0x8F,
    FD_Err_Locations_Missing              = 0x90,
    FD_Err_Name_Table_Missing             = 0x91,
    FD_Err_CMap_Table_Missing             = 0x92,
    FD_Err_Hmtx_Table_Missing             = 0x93,
    FD_Err_Post_Table_Missing             = 0x94,
    FD_Err_Invalid_Horiz_Metrics          = 0x95,
    FD_Err_Invalid_CharMap_Format         = 0x96,
    FD_Err_Invalid_PPem                   = 0x97,
    FD_Err_Invalid_Vert_Metrics           = 0x98,
    FD_Err_Could_Not_Find_Context         = 0x99,
    FD_Err_Invalid_Post_Table_Format      = 0x9A,
    FD_Err_Invalid_Post_Table             = 0x9B,
    FD_Err_Syntax_Error                   = 0xA0,
    FD_Err_Stack_Underflow                = 0xA1,
    FD_Err_Ignore                         = 0xA2,
    /// <summary>
    /// Missing-field codes fill 0xB0 to 0xB6, and 0xB6 is the largest value in the enum.
    /// </summary>
    FD_Err_Missing_Startfont_Field        = 0xB0,
    FD_Err_Missing_Font_Field             = 0xB1,
    FD_Err_Missing_Size_Field             = 0xB2,
    FD_Err_Missing_Chars_Field            = 0xB3,
    FD_Err_Missing_Startchar_Field        = 0xB4,
    FD_Err_Missing_Encoding_Field         = 0xB5,
    FD_Err_Missing_Bbx_Field              = 0xB6
    }
}
