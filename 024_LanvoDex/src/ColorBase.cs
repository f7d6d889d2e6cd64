internal abstract class ColorBase : ColorSpace
{
    private float[] components = new float[0];
    /// <summary>
    /// Constructs a new instance.
    /// </summary>
    public ColorBase()
	{
                   }
    /// <summary>
    /// Constructs a new instance.
    /// </summary>
    public ColorBase(System.Drawing.Color color)
	{
            this.SetColor(color);}
    /// <summary>
    /// Sets the color components from an RGB color.
    /// </summary>
    public virtual void SetColor(System.Drawing.Color color)
	{
            this.components = new float[3];
            this.components[0] = ((float)(color.R)) / 255;
            this.components[1] = ((float)(color.G)) / 255;
            this.components[2] = ((float)(color.B)) / 255;
                   }
    /// <summary>
    /// Gets a value indicating whether the color is valid.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if the color is valid; otherwise, <c>false</c>.
    /// </value>
    public virtual bool IsValid()
	{   return true;
            }
    /// <summary>
    /// Fills the color array for the given position.
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="alpha"></param>
    /// <param name="c"></param>
    public void FillColorArray(float x, float y, float alpha, float[] c)
	{
            return;
            }
    /// <summary>
    /// Converts an sRGB component to linear light.
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static float SrgbToLinear(float value)
	{   if (value <= 0.03928)
		{   return value / 12.92F;
                    }
                        return (float)System.Math.Pow((value + 0.055F) / 1.055F, 2.4000000953674316);}
    /// <summary>
    /// Returns the RGB components, optionally converted to linear light.
    /// </summary>
    /// <param name="linear"></param>
    /// <returns></returns>
    public virtual float[] GetComponents(bool linear)
	{   var rgb = new float[3];
    if (components.Length != 3)
		{   return rgb;
                    }
    if (linear)
		{   rgb[0] = SrgbToLinear(components[0]);
    rgb[1] = SrgbToLinear(components[1]);
    rgb[2] = SrgbToLinear(components[2]);
                    }
    else
		{   rgb[0] = components[0];
    rgb[1] = components[1];
    rgb[2] = components[2];
                    }
    return rgb;
    }
    /// <summary>
    /// Builds the color samples for every band.
    /// </summary>
    /// <param name="pixelSize"></param>
    /// <param name="pixelCount"></param>
    /// <param name="bands"></param>
    /// <returns></returns>
    public virtual float[][][] BuildSubdivision(float x, float y, float alpha, float pixelSize, int steps, int pixelCount, float[][][] bands)
	{   var result = new float[pixelCount][][];
    for (int i = 0; i < pixelCount; i++)
		{   result[i] = Subdivide(x, y, alpha, steps, bands[i], null);
                    }
    return result;
            }
    /// <summary>
    /// Fills the color samples of one band.
    /// </summary>
    public virtual float[][] Subdivide(float x, float y, float alpha, int steps, float[][] bands, float[][] output)
	{   var result = output;
    if (result == null)
		{   result = (float[][])ArrayHelper2.apzc(steps, 3);
                    }
    for (int i = 0; i < steps; i++)
		{   FillColorArray(x, y, bands[i][3], result[i]);
                    }
    return result;
                    }
}
