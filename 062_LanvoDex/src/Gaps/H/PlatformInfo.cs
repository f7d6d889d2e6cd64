// Written from its one built caller, 024 TiffImageWriter (CCITT compression: bitmaps are binarised to 1bpp except on Mono): the Mono runtime check.
internal static class PlatformInfo
{
    internal static bool IsMono()
    {
        return System.Type.GetType("Mono.Runtime") != null;
    }
}
