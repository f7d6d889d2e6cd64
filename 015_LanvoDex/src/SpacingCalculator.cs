/// <summary>
/// Computes spacing from preset fields; with the defaults, 1 / (8 / 12) * 12 gives 18.
/// </summary>
internal class SpacingCalculator
{
    private float fontSize = 12f;
    private float scale = 1f;
    private float unit = 8f;
    private float spacing = 14f;

    public SpacingCalculator(float value)
	{
        this.spacing = scale / (unit / fontSize) * fontSize;
    }
}
