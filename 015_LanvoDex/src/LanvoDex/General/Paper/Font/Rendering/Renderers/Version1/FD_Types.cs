/*
 * Pixel modes, outline orientation and a four-value state used by the version 1 renderer.
 */
namespace LanvoDex.General.Paper.Font.Rendering.Renderers.Version1
{
    /// <summary>
    /// Modes are numbered implicitly, so FD_PIXEL_MODE_MAX is 7, one past the last real mode.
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

    internal enum FD_Orientation
    {
    FD_ORIENTATION_TRUETYPE    = 0,
    FD_ORIENTATION_POSTSCRIPT  = 1,
    /// <summary>
    /// The FILL members alias the TRUETYPE and POSTSCRIPT values, so a switch cannot list both
    /// names of a pair as separate cases.
    /// </summary>
    FD_ORIENTATION_FILL_RIGHT  = FD_ORIENTATION_TRUETYPE,
    FD_ORIENTATION_FILL_LEFT   = FD_ORIENTATION_POSTSCRIPT
    }

    internal enum TStates
    {
    Unknown_State = 0,
    Ascending_State = 1,
    Descending_State = 2,
    Flat_State = 3
    }
}
