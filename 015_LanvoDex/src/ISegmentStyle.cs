/// <summary>
/// Exposes a FontCache style, start and end Brush2 values, and a ScaledFont brush.
/// </summary>
interface ISegmentStyle
{
	FontCache Style();

	Brush2 Start();

	Brush2 End();

	ScaledFont Brush();
}
