/// <summary>
/// Carries brush settings: a native fill style, a solid fill color and a foreground color.
/// </summary>
internal struct BrushStyleInfo
{
	#region Field member

	public LanvoDex.Native.BS_BRUSH_STYLE NewFill; 
	
	public int SolidFillColor;

	public uint ForeGroundColor;
	#endregion
}
