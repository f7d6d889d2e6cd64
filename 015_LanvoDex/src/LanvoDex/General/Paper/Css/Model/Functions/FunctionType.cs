/*
 * Gives each transform function a one-byte code from 0x01 to 0x15; 0 is left unnamed, so
 * default(FunctionType) matches no function.
 */
namespace LanvoDex.General.Paper.Css.Model.Functions
{
    /// <summary>
    /// The function type used for transform string
    /// values.
    /// </summary>
    internal enum FunctionType : byte
    {
        TRANSLATE = 0x01,
        TRANSLATEX = 0x02,
        TRANSLATEY = 0x03,
        ROTATE = 0x04,
        SCALE = 0x05,
        SCALEX = 0x06,
        SCALEY = 0x07,
        SKEW = 0x08,
        SKEWX = 0x09,
        SKEWY = 0x0A,
        MATRIX = 0x0B,
        /// <summary>
        /// The 2D functions hold 0x01 to 0x0B; from here on, the Z, 3D and perspective functions
        /// hold 0x0C to 0x15.
        /// </summary>
        TRANSLATEZ = 0x0C,
        TRANSLATE3D = 0x0D,
        ROTATEX = 0x0E,
        ROTATEY = 0x0F,
        ROTATEZ = 0x10,
        ROTATE3D = 0x11,
        SCALEZ = 0x12,
        SCALE3D = 0x13,
        PERSPECTIVE = 0x14,
        MATRIX3D = 0x15
    }
}
