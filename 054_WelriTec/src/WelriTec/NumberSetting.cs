/*
 * Six effects numbered 0 to 5, where Shadow2 reuses 1, so it equals Shadow and either name may
 * print for 1.
 */
namespace WelriTec
{
    internal enum NumberSetting : int
    {
        Normal = 0,
        Shadow = 1,
        Outline = 2,
        Emboss = 3,
        Engrave = 4,
        Blink = 5,
        Shadow2 = 1
    }
}
