/*
 * Models a spotlight cone from a position aimed at a target, with a cone half-angle and a focus
 * exponent. ComputeIntensity is the core step: it writes the unit vector from a point toward the
 * light and returns that point's brightness, which ApplyIntensity folds into the vector and
 * StoreIntensity writes into slot 3. ComputeIntensities repeats StoreIntensity along a row of
 * points.
 */
using System;
using System.Drawing;

internal class SpotLight : RgbColor, IColorMath
{
    private float positionX;

    private float positionY;

    private float positionZ;

    private float targetX;

    private float targetY;

    private float targetZ;

    private float exponent;

    private float cutoffAngle;

    private float cosCutoff;

    private readonly float[] direction = new float[3];

    public SpotLight(float positionX, float positionY, float positionZ, float targetX, float targetY, float targetZ, float exponent, float cutoffAngle, Color color)
        : base(color)
    {
        this.positionX = positionX;
        this.positionY = positionY;
        this.positionZ = positionZ;
        this.targetX = targetX;
        this.targetY = targetY;
        this.targetZ = targetZ;
        this.exponent = exponent;
        this.cutoffAngle = cutoffAngle;
        // cutoffAngle is given in degrees; only its cosine is kept for the cone test, e.g. 30
        // degrees gives about 0.866.
        cosCutoff = (float)Math.Cos(Math.PI / 180.0 * (double)cutoffAngle);
        // The axis points from position to target and is scaled to unit length below.
        direction[0] = targetX - positionX;
        direction[1] = targetY - positionY;
        direction[2] = targetZ - positionZ;
        float scale = 1f / (float)Math.Sqrt((double)(direction[0] * direction[0] + direction[1] * direction[1] + direction[2] * direction[2]));
        direction[0] *= scale;
        direction[1] *= scale;
        direction[2] *= scale;
    }

    public float ComputeIntensity(float x, float y, float z, float[] result)
    {
        float dx = positionX - x;
        float dy = positionY - y;
        float dz = positionZ - z;
        float scale = 1f / (float)Math.Sqrt((double)(dx * dx + dy * dy + dz * dz));
        dx *= scale;
        dy *= scale;
        dz *= scale;
        // Negated because dx, dy, dz point from the point toward the light, while the axis points
        // away from it; 1 means the point is on the axis.
        float cosAngle = 0f - (dx * direction[0] + dy * direction[1] + dz * direction[2]);
        // The unit vector is written before the cone test, so result holds it even when 0 is
        // returned.
        result[0] = dx;
        result[1] = dy;
        result[2] = dz;
        // Points outside the cone, including those behind the light, get no light.
        if (cosAngle <= cosCutoff)
        {
            return 0f;
        }
        // Six squarings raise cosCutoff/cosAngle to the 64th power, so 1 minus it fades only near
        // the edge. With cosCutoff 0.866: on the axis (cosAngle 1) the power is about 0.0001,
        // falloff about 0.9999; at cosAngle 0.9 it is about 0.085, falloff about 0.915; just
        // inside the edge it nears 0.
        float falloff = cosCutoff / cosAngle;
        falloff *= falloff;
        falloff *= falloff;
        falloff *= falloff;
        falloff *= falloff;
        falloff *= falloff;
        falloff *= falloff;
        falloff = 1f - falloff;
        // The exponent narrows the beam: higher values make the light drop off faster away from
        // the axis.
        return falloff * (float)Math.Pow(cosAngle, exponent);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsAreaLight()
    {
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual float PositionX()
    {
        return positionX;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual float PositionY()
    {
        return positionY;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual float PositionZ()
    {
        return positionZ;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual float TargetX()
    {
        return targetX;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual float TargetY()
    {
        return targetY;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual float TargetZ()
    {
        return targetZ;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual float Exponent()
    {
        return exponent;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual float CutoffAngle()
    {
        return cutoffAngle;
    }

    public void ApplyIntensity(float x, float y, float z, float[] result)
    {
        float intensity = ComputeIntensity(x, y, z, result);
        result[0] *= intensity;
        result[1] *= intensity;
        result[2] *= intensity;
    }

    public void StoreIntensity(float x, float y, float z, float[] result)
    {
        // result needs at least four entries: the direction goes in 0 to 2 and the intensity in 3.
        result[3] = ComputeIntensity(x, y, z, result);
    }

    public virtual float[][] ComputeIntensities(float x, float y, float step, int count, float[][] points, float[][] results)
    {
        float[][] array = results;
        if (array == null)
        {
            // Rows are only created when no buffer is passed; a given buffer is filled in place
            // and returned.
            array = ArrayFactory.CreateJaggedArray(count, 4);
        }

        for (int i = 0; i < count; i++)
        {
            // y stays fixed, x advances by step for each point, and z comes from slot 3 of each
            // row of points, so points needs count rows of at least four entries.
            StoreIntensity(x, y, points[i][3], array[i]);
            x += step;
        }

        return array;
    }
}
