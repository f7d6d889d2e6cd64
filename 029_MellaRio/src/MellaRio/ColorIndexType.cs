/*
 * Internal color index markers: Automatic is 0 and None is 1.
 */
namespace MellaRio
{
    internal enum ColorIndexType
    {
        Automatic   =   0x0000,
        None        =   0x0001
    }
}
