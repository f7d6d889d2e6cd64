internal partial class ColorStyle : ActionNode
{
    /// <summary>
    /// A new style starts with zero saturation, zero lightness and a default Angle as its hue.
    /// </summary>
    public ColorStyle()
    {
        hue = new Angle();
        lightness = new ColorComponent(0.0);
        saturation = new ColorComponent(0.0);
    }
    public ColorComponent Saturation
    {
        get
        {
            return saturation;
        }
        set
        {
            saturation = value;
        }
    }
    public ColorComponent Lightness
    {
        get
        {
            return lightness;
        }
        set
        {
            lightness = value;
        }
    }
    public Angle Hue
    {
        get
        {
            return hue;
        }
        set
        {
            hue = value;
        }
    }
    /// <summary>
    /// Saturation, Lightness and Hue are assigned to the copy as they are, not cloned. CopyTo then
    /// adds the base ActionNode state.
    /// </summary>
    public override CellRow Clone()
    {
        ColorStyle obj = new ColorStyle();
        obj.Saturation = Saturation;
        obj.Lightness = Lightness;
        obj.Hue = Hue;
        CopyTo(obj);
        return obj;
    }
    protected override ColorValue2 Convert(ParentContext context)
    {
        // Hue in degrees is divided by 360 to give a fraction: 180 degrees becomes 0.5. Saturation
        // and lightness values pass unchanged to AlphaEditor, whose ToColor gives the result.
        AlphaEditor obj = new AlphaEditor(Hue.GetDegrees() / 360.0, Saturation.GetValue(), Lightness.GetValue());
        return obj.ToColor();
    }
}
