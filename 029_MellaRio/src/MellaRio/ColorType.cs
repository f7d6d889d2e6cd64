/*
 * Color source kinds: Known 0, RGB 1, Theme 2.
 */
namespace MellaRio
{
    public enum ColorType
    {
        Known,
        RGB,
        Theme
    }
}
