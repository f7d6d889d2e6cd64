/*
 * Two theme kinds, numbered 0 and 1.
 */
namespace WelriTec
{
    internal enum ThemeEntryKind : int
    {
        Word2007 = 0,
        Word2010 = 1
    }
}
