/*
 * Maps a fixed set of integer codes to single-bit flag values through one static switch, and
 * throws for every code outside that set. The class holds only that static method, so callers use
 * it without creating an instance.
 */
using System;

internal class FlagLookup
{
    /// <summary>
    /// Private so that no instance is created, since the only member is static.
    /// </summary>
    private FlagLookup()
    {
    }
    /// <summary>
    /// Every listed code returns 1 &lt;&lt; (63 - code % 64), so the result depends only on the
    /// code's position in its block of 64: 127 gives 1, 126 gives 2, and 119 gives 0x100 because
    /// 119 % 64 is 55 and 63 - 55 is 8.
    /// </summary>
    internal static int ConvertToFlags(int A_0)
    {
        // Codes come in runs that each end one below a multiple of 64, such as 127, 191, 255 or
        // 1983, and each step down from the end of a run doubles the result.
        switch (A_0)
        {
            case 119:
                return 0x100;

            case 120:
                return 0x80;

            case 121:
                return 0x40;

            case 122:
                return 0x20;

            case 123:
                return 0x10;

            case 124:
                return 8;

            case 125:
                return 4;

            case 126:
                return 2;

            case 127:
                return 1;

            case 187:
                return 0x10;

            case 188:
                return 8;

            case 189:
                return 4;

            case 190:
                return 2;

            case 191:
                return 1;

            // This run has sixteen codes: 240 % 64 is 48, so 240 gives 1 << 15, which is 0x8000,
            // the largest value any case returns.
            case 240:
                return 0x8000;

            case 241:
                return 0x4000;

            case 242:
                return 0x2000;

            case 243:
                return 0x1000;

            case 244:
                return 0x800;

            case 245:
                return 0x400;

            case 246:
                return 0x200;

            case 247:
                return 0x100;

            case 248:
                return 0x80;

            case 249:
                return 0x40;

            case 250:
                return 0x20;

            case 251:
                return 0x10;

            case 252:
                return 8;

            case 253:
                return 4;

            case 254:
                return 2;

            case 255:
                return 1;

            // 313 returns 0x40, but 314 and 315 have no case, so those inputs reach the exception.
            case 313:
                return 0x40;

            case 316:
                return 8;

            case 317:
                return 4;

            case 318:
                return 2;

            case 319:
                return 1;

            case 378:
                return 0x20;

            case 379:
                return 0x10;

            case 380:
                return 8;

            case 381:
                return 4;

            case 382:
                return 2;

            case 383:
                return 1;

            case 441:
                return 0x40;

            case 442:
                return 0x20;

            case 443:
                return 0x10;

            case 444:
                return 8;

            case 445:
                return 4;

            case 446:
                return 2;

            case 447:
                return 1;

            case 503:
                return 0x100;

            case 504:
                return 0x80;

            case 505:
                return 0x40;

            case 506:
                return 0x20;

            case 507:
                return 0x10;

            case 508:
                return 8;

            case 509:
                return 4;

            case 510:
                return 2;

            case 511:
                return 1;

            case 574:
                return 2;

            case 575:
                return 1;

            case 639:
                return 1;

            case 700:
                return 8;

            case 701:
                return 4;

            case 702:
                return 2;

            case 703:
                return 1;

            case 763:
                return 0x10;

            case 764:
                return 8;

            case 765:
                return 4;

            case 766:
                return 2;

            case 767:
                return 1;

            case 826:
                return 0x20;

            case 827:
                return 0x10;

            case 828:
                return 8;

            // 829 has no case, so that input reaches the exception.
            case 830:
                return 2;

            case 831:
                return 1;

            case 889:
                return 0x40;

            case 890:
                return 0x20;

            case 891:
                return 0x10;

            case 892:
                return 8;

            case 893:
                return 4;

            case 894:
                return 2;

            case 895:
                return 1;

            case 944:
                return 0x8000;

            case 945:
                return 0x4000;

            case 946:
                return 0x2000;

            case 947:
                return 0x1000;

            case 948:
                return 0x800;

            // 949 has no case within this run, so that input reaches the exception.
            case 950:
                return 0x200;

            case 951:
                return 0x100;

            case 952:
                return 0x80;

            case 953:
                return 0x40;

            case 954:
                return 0x20;

            case 955:
                return 0x10;

            case 956:
                return 8;

            case 957:
                return 4;

            case 958:
                return 2;

            case 959:
                return 1;

            // After 959 the listed codes jump to 1340 and then 1980, and each of these runs covers
            // only the four results from 8 down to 1.
            case 1340:
                return 8;

            case 1341:
                return 4;

            case 1342:
                return 2;

            case 1343:
                return 1;

            case 1980:
                return 8;

            case 1981:
                return 4;

            case 1982:
                return 2;

            case 1983:
                return 1;
        }
        // Any code without a case, including negative codes and every value between runs, ends
        // here with an InvalidOperationException instead of a default result.
        throw new InvalidOperationException(Spire.CompoundFile.Doc.ClipboardData.b("", 3));
    }
}
