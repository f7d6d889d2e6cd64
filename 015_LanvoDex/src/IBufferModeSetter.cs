/*
 * Receives a J_BUF_MODE buffer mode from the classic JPEG decoding code.
 */
using LanvoDex.General.Render.Decode.Jpeg.Classic.Internal;

internal interface IBufferModeSetter
{
    void SetBufferMode(J_BUF_MODE mode);
}
