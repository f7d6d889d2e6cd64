/*
 * Stores a System.Drawing.Color as red, green and blue values scaled to 0..1 and returns them
 * either as stored or converted to linear light. CreateGrid and FillRows walk a grid of points,
 * stepping x per item and y per row, and hand each point to ApplyTransform.
 */
using System;

abstract class ColorNormalizer : ColorTransformBase 
{
    /// <summary>
    /// Stays empty until SetColor runs; GetComponents checks for exactly three entries.
    /// </summary>
    private float[] components = new float[0];

    public ColorNormalizer() 
	{
    }

    public ColorNormalizer(System.Drawing.Color color) 
	{
        SetColor(color);
    }

    public virtual void SetColor(
        System.Drawing.Color color)
    {
        this.components = new float[3]; 
        this.components[0] = color.R / 255f;
        this.components[1] = color.G / 255f;
        this.components[2] = color.B / 255f;
    }

    public virtual bool IsReady()
    {
        return true;
    }

    public void ApplyTransform(
        float x,
        float y,
        float value,
        float[] output )
    {
    }

    public static float ToLinear(float value)
    {
        // Standard sRGB-to-linear curve: 0.02 gives 0.02 / 12.92 ≈ 0.0015, while 0.5 gives ((0.5 +
        // 0.055) / 1.055)^2.4 ≈ 0.214.
        if (value <= 0.03928)
        {
            return value / 12.92f;
        }
        return (float)(Math.Pow(((value + 0.055f) / 1.055f), 2.4000000953674316));
    }

    public virtual float[] GetComponents( 
        bool linear )
    {
        float[] result = new float[3]; 
        // With no color set, three zeros come back instead of a failure.
        if( this.components.Length != 3 )
        {
            return result;
        }
        if( linear )
        {
            result[0] = ToLinear( this.components[0] );
            result[1] = ToLinear( this.components[1] );
            result[2] = ToLinear( this.components[2] );
        }
        else
        {
            result[0] = this.components[0];
            result[1] = this.components[1];
            result[2] = this.components[2];
        }
        return result;
    }

    public virtual float[][][] CreateGrid( 
        float x, 
        float y, 
        float xStep, 
        float yStep, 
        int columns, 
        int rows, 
        float[][][] source )
    {
        float[][][] result = new float[rows][][]; 
        for (int row = 0; row < rows; row++)
        {
            // With y 0, yStep 2 and three rows, rows 0, 1 and 2 are filled at y 0, 2 and 4;
            // passing null makes each row a new array.
            result[row] = FillRows( x, y, xStep, columns, source[row], null );
            // The change to y is made after each row on a local copy, so the caller does not see it.
            y += yStep;
        }
        return result;
    }

    public virtual float[][] FillRows( 
        float x, 
        float y, 
        float xStep,
        int count, 
        float[][] source, 
        float[][] target )
    {
        float[][] result = target;
        if( result == null )
        {
            // A supplied target is filled in place; only a null one is allocated here.
            result = ArrayFactory.apgv( count, 3 );
        }
        for (int i = 0; i < count; i++)
        {
            // Only the fourth entry, index 3, of each source item is passed on.
            ApplyTransform( x, y, source[i][3], result[i] );
            // x is changed after each item, so every item gets its own x.
            x += xStep;
        }
        return result;
    }
}
