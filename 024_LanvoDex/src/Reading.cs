/// <summary>
/// Pairs a double magnitude with a GlyphBounds unit, both as public fields.
/// </summary>
internal class Reading
{
public double Magnitude;

public GlyphBounds Unit;
}
