namespace LanvoDex.General.Render
{
    internal enum ImageQualityMode
    {
        /// <summary>
        /// Low quality of image
        /// </summary>
        Default,
        /// <summary>
        /// High quality of image
        /// </summary>
        HighQuality
    }
}
