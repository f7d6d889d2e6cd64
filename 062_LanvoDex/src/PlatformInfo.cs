// Written from its built callers, 024 TiffImageWriter and TiffEncoder (CCITT compression: bitmaps are binarised to 1bpp except on Mono): the Mono runtime check.
internal static class PlatformInfo
{
    internal static bool IsMono()
    {
        return System.Type.GetType("Mono.Runtime") != null;
    }
}
