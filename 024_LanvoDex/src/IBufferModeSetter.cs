/// <summary>
/// Sets the JPEG decoder's buffer mode from a J_BUF_MODE value.
/// </summary>
internal interface IBufferModeSetter
{
	void SetBufferMode(LanvoDex.General.Render.Decode.Jpeg.Classic.Internal.J_BUF_MODE mode);
}
