internal partial class HueEffect : ColorEffectBase
{
    public AngleValue Angle
    {
        get
        {
            return m_angle;
        }
        set
        {
            m_angle = value;
        }
    }
    
    public override ColorValue Apply(ColorValue color)
    {
        ColorEditor editor = new ColorEditor(color);
        // Assigns the hue rather than shifting it: Degrees over 360 gives a fraction of a turn, so
        // 90 degrees sets the hue to 0.25, whatever the input hue was.
        editor.Hue = Angle.Degrees/360.0;
        return new ColorValue(color.Alpha, editor.Color);
    }

    public override FactoryResult Clone()
    {
        
            HueEffect effect = new HueEffect();
            // Copies Angle so that the clone applies the same hue.
            effect.Angle = Angle;
            return effect;
        
    }
}
