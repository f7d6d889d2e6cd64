namespace LanvoDex.IO
{
    /// <summary>
    /// None is zero, so an unset status reads as None. Referenced is 1.
    /// </summary>
    public enum PrimitiveStatus
    {
        /// <summary>
        /// The default mode.
        /// </summary>
        None = 0,

        Referenced
    }
}
