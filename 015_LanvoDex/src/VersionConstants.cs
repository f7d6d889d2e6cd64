/*
 * Holds a private version string, named integer constants for values, flags, levels, kinds, modes
 * and the negative error codes -1 to -6, and GetName.
 */
using System;
using LanvoDex.Actions;

internal sealed class VersionConstants
{
    private const string Version = "1.0.2";
    public const int ValueZero = 0;
    public const int ValueOne = 1;
    public const int ValueNine = 9;
    public const int ValueMinusOne = -1;
    public const int FlagOne = 1;
    public const int FlagTwo = 2;
    public const int LevelZero = 0;
    public const int KindZero = 0;
    public const int KindOne = 1;
    public const int KindTwo = 2;
    public const int KindThree = 3;
    public const int KindFour = 4;
    public const int ModeZero = 0;
    public const int ModeOne = 1;
    public const int ModeTwo = 2;
    public const int ErrorMinusOne = -1;
    public const int ErrorMinusTwo = -2;
    public const int ErrorMinusThree = -3;
    public const int ErrorMinusFour = -4;
    public const int ErrorMinusFive = -5;
    public const int ErrorMinusSix = -6;

    public static string GetName()
    {
        // The name is whatever PdfNamedAction.b returns for argument 6; nothing here caches it, so
        // every call invokes b again.
        return PdfNamedAction.b("", 6);
    }
}
