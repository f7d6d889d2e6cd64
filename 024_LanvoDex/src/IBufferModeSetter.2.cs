/*
 * Implemented by objects that take a J_BUF_MODE value through SetBufferMode.
 */
using LanvoDex.General.Render.Decode.Jpeg.Classic.Internal;


internal interface IBufferModeSetter
{
    void SetBufferMode(J_BUF_MODE mode);
}
