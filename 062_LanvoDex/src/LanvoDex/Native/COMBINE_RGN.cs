namespace LanvoDex.Native
{
    /// <summary>
    /// The gdi32 region combine modes (RGN_*) of the EMF clip records, with the values gdi32 gives them.
    /// </summary>
    internal enum COMBINE_RGN
    {
        RGN_AND = 1,
        RGN_OR = 2,
        RGN_XOR = 3,
        RGN_DIFF = 4,
        RGN_COPY = 5
    }
}
