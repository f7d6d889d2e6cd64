using System;
using System.Drawing;

internal class SphereVertex : ColorSpace2,ColorModel2
{

    private float latitude;
    private float longitude;

    private float normalX;
    private float normalY;
    private float normalZ;

    public SphereVertex(float latitude,float longitude,Color color):base(color)
    {
        this.latitude = latitude;
        this.longitude = longitude;
        normalX=(float)Math.Cos((0.017453292519943295*latitude))*(float)Math.Cos((0.017453292519943295*longitude));
        normalY = (float)Math.Sin((0.017453292519943295 * latitude)) * (float)Math.Cos((0.017453292519943295 * longitude));
        normalZ=(float)(Math.Sin((0.017453292519943295*longitude)));
    }
    /// <summary>
    /// Gets a value indicating whether this instance is solid.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is solid; otherwise, <c>false</c>.
    /// </value>
    public override bool IsSolid { get  {
        return true;
    }}
    /// <summary>
    /// Gets the latitude.
    /// </summary>
    public virtual float GetLatitude()
    {
        return latitude;
    }
    /// <summary>
    /// Gets the longitude.
    /// </summary>
    public virtual float GetLongitude()
    {
        return longitude;
    }
    /// <summary>
    /// Gets the normal.
    /// </summary>
    /// <param name="result">The array that receives the normal.</param>
    public virtual void GetNormal (float x,float y,float z,float[] result)
    {
        result[0] = normalX;
        result[1] = normalY;
        result[2] = normalZ;
    }
    /// <summary>
    /// Gets the normals for a number of points.
    /// </summary>
    /// <param name="count">The number of points.</param>
    /// <param name="result">The array that receives the normals, or null.</param>
    public override float[][] GetNormalsArray (float x,float y,float z,int count,float[][] points,float[][] result)
    {
        float[][] ret = result;
        if (ret == null)
        {
            float[] normal = new float[3];
            ret = new float[count][];
            normal[0] = normalX;
            normal[1] = normalY;
            normal[2] = normalZ;
            for (int i = 0; i < count; i++)
                ret[i] = normal;
        }
        else
        {
            float nx = normalX;
            float ny = normalY;
            float nz = normalZ;
            for (int i = 0; i < count; i++)
            {
                ret[i][0] = nx;
                ret[i][1] = ny;
                ret[i][2] = nz;
            }
        }
        return ret;
    }
}
