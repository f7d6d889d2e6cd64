/// <summary>
/// Shifts each pixel's hue by 0.5 in HSL form, then converts the color back to ARGB.
/// </summary>
internal class LevelQuantizeFilter : ColorEffect
{
    
    public override ArgbColor Apply(ArgbColor A_0)
    {
        HslColor color = new HslColor(A_0);
        double hue = color.GetHue() + 0.5;
        // Wraps an overflowing hue back down. For example, 0.8 becomes 1.3 and then 0.3.
        if (hue > 1d)
        {
            hue--;
        }
        
        color.SetHue(hue);
        return color.ToArgb();
    }
    
    public override ImageEffect Clone()
    {
        return new LevelQuantizeFilter();
    }
}
