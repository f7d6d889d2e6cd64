/*
 * Represents a colored direction given by azimuth and elevation in degrees, converted once in the
 * constructor to a unit vector. CopyDirectionTo and BuildGrid only hand out that stored vector and
 * never recompute it.
 */
using System;
using System.Runtime.CompilerServices;

internal class SphericalVertex : ColorBase, ColorSpaceBase
{
    private float azimuth;
    private float elevation;
    private float directionX;
    private float directionY;
    private float directionZ;

    public SphericalVertex(float azimuth, float elevation, System.Drawing.Color color)
      : base(color)
    {
        this.azimuth = azimuth;
        this.elevation = elevation;
        // 0.017453292519943295 is π/180, turning degrees into radians; azimuth 90 and elevation 0
        // give about (0, 1, 0), and elevation 90 gives about (0, 0, 1) for any azimuth.
        this.directionX = (float)System.Math.Cos(0.017453292519943295 * (double)azimuth) * (float)System.Math.Cos(0.017453292519943295 * (double)elevation);
        this.directionY = (float)System.Math.Sin(0.017453292519943295 * (double)azimuth) * (float)System.Math.Cos(0.017453292519943295 * (double)elevation);
        this.directionZ = (float)System.Math.Sin(0.017453292519943295 * (double)elevation);
    }

    [SpecialName]
    public override bool IsVisible()
    {
        return true;
    }

    [SpecialName]
    public virtual float Azimuth()
    {
        return this.azimuth;
    }

    [SpecialName]
    public virtual float Elevation()
    {
        return this.elevation;
    }

    /// <summary>
    /// target must hold at least three elements.
    /// </summary>
    public virtual void CopyDirectionTo(float x, float y, float z, float[] target)
    {
        target[0] = this.directionX;
        target[1] = this.directionY;
        target[2] = this.directionZ;
    }

    public override float[][] BuildGrid(float x, float y, float z, int count, float[][] source, float[][] target)
    {
        if (target == null)
        {
            // Every entry of a freshly allocated grid references one shared three-element array,
            // so writing into one row changes all of them.
            target = new float[count][];
            float[] numArray = new float[3];
            numArray[0] = this.directionX;
            numArray[1] = this.directionY;
            numArray[2] = this.directionZ;
            for (int index = 0; index < count; ++index)
                target[index] = numArray;
        }
        else
        {
            // An existing grid needs at least count rows of length three or more; only their first
            // three elements are overwritten.
            float num1 = this.directionX;
            float num2 = this.directionY;
            float num3 = this.directionZ;
            for (int index = 0; index < count; ++index)
            {
                target[index][0] = num1;
                target[index][1] = num2;
                target[index][2] = num3;
            }
        }
        return target;
    }
}
