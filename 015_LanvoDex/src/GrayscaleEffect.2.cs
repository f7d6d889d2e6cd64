internal class GrayscaleEffect : ColorEffectBase
{
    public override ColorValue Apply(ColorValue color)
    {
      
            //convert RGB color to gray format
            double grayColor = 0.299d * color.Red + 0.587d * color.Green + 0.114d * color.Blue;
            return new ColorValue(color.Alpha, (int)grayColor, (int)grayColor, (int)grayColor);
        
    }

    /// <summary>
    /// Clone current instance.
    /// </summary>
    /// <returns></returns>
    public override FactoryResult Clone()
    {
        
            return new GrayscaleEffect();
        
    }
}
