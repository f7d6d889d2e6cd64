/*
 * Holds a color space, which defaults to ArgbColor.aapi, and a float resolution, which defaults to
 * 0, each exposed as a plain read-write property.
 */
#region

using LanvoDex.Graphics;
using SR = System.Reflection;

#endregion


// ReSharper disable MemberHidesStaticFromOuterClass
#pragma warning disable 809

class RenderSettings
{

    #region Private variables  -------------------------------------------

    float resolution;

    ArgbColor colorSpace = ArgbColor.aapi;

    #endregion


    #region Construction  ------------------------------------------------

    public RenderSettings()
    {
    }


    public RenderSettings(ArgbColor colorSpace, float resolution)
    {
        this.colorSpace = colorSpace;
        // Resolution goes through its setter, which only assigns the field, so this matches the
        // direct colorSpace assignment above.
        Resolution = resolution;
    }

    #endregion


    #region Properties  --------------------------------------------------

    public ArgbColor ColorSpace
    {
        get => colorSpace;
        set => colorSpace = value;
    }


    public float Resolution
    {
        get => resolution;
        set => resolution = value;
    }

    #endregion

}
