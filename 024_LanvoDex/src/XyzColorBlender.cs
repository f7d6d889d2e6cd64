/// <summary>
/// Blends two colours by converting each to XYZ with a fixed 3×3 matrix, mixing every component as
/// ratio times color1 plus (1 − ratio) times color2, and converting back with a second matrix. For
/// example, ratio 0.25 takes 25% of color1 and 75% of color2. A ratio of exactly 0 or 1 returns the
/// matching input unchanged without conversion.
/// </summary>
internal class XyzColorBlender {
    private static readonly double[] RgbToXyzMatrix = new double[9]
    {
      0.4360747,
      0.3850649,
      0.1430804,
      0.2225045,
      0.7168786,
      0.0606169,
      0.0139322,
      0.0971045,
      0.7141733
    };
    private static readonly double[] XyzToRgbMatrix = new double[9]
    {
      3.1338561,
      -1.6168667,
      -0.4906146,
      -0.9787684,
      1.9161415,
      0.033454,
      0.0719453,
      -0.2289914,
      1.4052427
    };

    private XyzColorBlender() {
    }

    public static ArgbColor Blend(ArgbColor color1, ArgbColor color2, double ratio) {
      if (ratio == 0.0)
        return color2;
      if (ratio == 1.0)
        return color1;
      double[] xyz1 = XyzColorBlender.ToXyz(color1);
      double[] xyz2 = XyzColorBlender.ToXyz(color2);
      for (int index = 0; index < 3; ++index)
        xyz2[index] = xyz1[index] * ratio + xyz2[index] * (1.0 - ratio);
      return XyzColorBlender.FromXyz(xyz2);
    }

    internal static double[] ToXyz(ArgbColor color) {
      return ChannelMath.agvx(XyzColorBlender.RgbToXyzMatrix, spr9510.seu(color));
    }

    internal static ArgbColor FromXyz(double[] xyz) {
      return spr9510.seu(ChannelMath.agvx(XyzColorBlender.XyzToRgbMatrix, xyz));
    }
}
