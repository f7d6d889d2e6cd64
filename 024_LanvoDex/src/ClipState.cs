/// <summary>
/// Wraps a single spr8696 value under the field name YUV.
/// </summary>
internal struct ClipState
{
	public spr8696 YUV;
}
