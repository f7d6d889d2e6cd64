/// <summary>
/// Accepts a JPEG decoder buffer mode value through a single setter.
/// </summary>
internal interface IBufferModeSetter
{
	void SetBufferMode(LanvoDex.General.Render.Decode.Jpeg.Classic.Internal.J_BUF_MODE mode);
}
