namespace LanvoDex.General.Render.Decode.Jpeg.Classic
{
    enum DensityUnit
    {
        /// <summary>
        /// 0, 1 and 2 follow the JFIF density-unit byte, so a read value casts directly.
        /// </summary>
        Unknown,            //pixel aspect only
        DotsInch,           //dots/inch
        DotsCm,             //dots/cm
    }
}
