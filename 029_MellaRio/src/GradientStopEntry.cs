/// <summary>
/// Contract for an entry exposing a settable color and float thickness.
/// </summary>
internal interface GradientStopEntry
{
    System.Drawing.Color Color { get; set; }
    float Thickness { get; set; }
}
