/*
 * Converts an integer identifier into one bit of a mask through a fixed switch table, and throws
 * for any identifier the table does not list. The identifiers come in runs of mostly consecutive
 * values. Within a run, the highest identifier maps to 1 and each step down doubles the result.
 * The class has only a private constructor and a static method, so callers use it without creating
 * an instance.
 */
using System;

/// <summary>
/// Maps identifiers to single-bit masks.
/// </summary>
internal class FlagLookup
{
    /// <summary>
    /// The constructor is private and empty, so the class cannot be constructed from outside, and
    /// LookupFlags is called statically.
    /// </summary>
    private FlagLookup()
    {
    }

    /// <summary>
    /// Returns the single-bit mask for the given identifier.
    /// </summary>
    internal static int LookupFlags(int id)
    {
        // Each run ends at an identifier of the form 64k + 63, and the mask equals 1 shifted left
        // by that end value minus the identifier; for example, 125 is 2 below 127, giving 1 << 2 =
        // 4. Runs differ in length, so their largest mask ranges from 1 (639 alone) up to 32768
        // (240 to 255).
        switch (id)
        {
            // Nine identifiers, 119 to 127, cover the masks 256 down to 1.
            case 119:
            {
                return 256;
            }
            case 120:
            {
                return 128;
            }
            case 121:
            {
                return 64;
            }
            case 122:
            {
                return 32;
            }
            case 123:
            {
                return 16;
            }
            case 124:
            {
                return 8;
            }
            case 125:
            {
                return 4;
            }
            case 126:
            {
                return 2;
            }
            case 127:
            {
                return 1;
            }
            // Five identifiers, 187 to 191, give 16 down to 1; 188 is 3 below 191, so it gives 8.
            case 187:
            {
                return 16;
            }
            case 188:
            {
                return 8;
            }
            case 189:
            {
                return 4;
            }
            case 190:
            {
                return 2;
            }
            case 191:
            {
                return 1;
            }
            // Sixteen identifiers, 240 to 255, fill all sixteen low bits: 240 is 15 below 255 and
            // gives 32768.
            case 240:
            {
                return 32768;
            }
            case 241:
            {
                return 16384;
            }
            case 242:
            {
                return 8192;
            }
            case 243:
            {
                return 4096;
            }
            case 244:
            {
                return 2048;
            }
            case 245:
            {
                return 1024;
            }
            case 246:
            {
                return 512;
            }
            case 247:
            {
                return 256;
            }
            case 248:
            {
                return 128;
            }
            case 249:
            {
                return 64;
            }
            case 250:
            {
                return 32;
            }
            case 251:
            {
                return 16;
            }
            case 252:
            {
                return 8;
            }
            case 253:
            {
                return 4;
            }
            case 254:
            {
                return 2;
            }
            case 255:
            {
                return 1;
            }
            // This run ends at 319, but 314 and 315 are not listed, so they fall to the default
            // and throw; 313 is 6 below 319 and gives 64.
            case 313:
            {
                return 64;
            }
            case 316:
            {
                return 8;
            }
            case 317:
            {
                return 4;
            }
            case 318:
            {
                return 2;
            }
            case 319:
            {
                return 1;
            }
            // The identifiers 378 to 383 give 32 down to 1.
            case 378:
            {
                return 32;
            }
            case 379:
            {
                return 16;
            }
            case 380:
            {
                return 8;
            }
            case 381:
            {
                return 4;
            }
            case 382:
            {
                return 2;
            }
            case 383:
            {
                return 1;
            }
            // The identifiers 441 to 447 give 64 down to 1.
            case 441:
            {
                return 64;
            }
            case 442:
            {
                return 32;
            }
            case 443:
            {
                return 16;
            }
            case 444:
            {
                return 8;
            }
            case 445:
            {
                return 4;
            }
            case 446:
            {
                return 2;
            }
            case 447:
            {
                return 1;
            }
            // The identifiers 503 to 511 repeat the nine-value pattern of 119 to 127, giving 256
            // down to 1.
            case 503:
            {
                return 256;
            }
            case 504:
            {
                return 128;
            }
            case 505:
            {
                return 64;
            }
            case 506:
            {
                return 32;
            }
            case 507:
            {
                return 16;
            }
            case 508:
            {
                return 8;
            }
            case 509:
            {
                return 4;
            }
            case 510:
            {
                return 2;
            }
            case 511:
            {
                return 1;
            }
            // This run covers only the two lowest bits, from 574 and 575.
            case 574:
            {
                return 2;
            }
            case 575:
            {
                return 1;
            }
            // This run has a single member: 639 is its own end value, so it gives 1 << 0 = 1.
            case 639:
            {
                return 1;
            }
            // The identifiers 700 to 703 give 8 down to 1.
            case 700:
            {
                return 8;
            }
            case 701:
            {
                return 4;
            }
            case 702:
            {
                return 2;
            }
            case 703:
            {
                return 1;
            }
            // The identifiers 763 to 767 give 16 down to 1.
            case 763:
            {
                return 16;
            }
            case 764:
            {
                return 8;
            }
            case 765:
            {
                return 4;
            }
            case 766:
            {
                return 2;
            }
            case 767:
            {
                return 1;
            }
            // 829 is not listed in this run, so no identifier here returns 4 and 829 throws; 826
            // is 5 below 831 and gives 32.
            case 826:
            {
                return 32;
            }
            case 827:
            {
                return 16;
            }
            case 828:
            {
                return 8;
            }
            case 830:
            {
                return 2;
            }
            case 831:
            {
                return 1;
            }
            // The identifiers 889 to 895 give 64 down to 1.
            case 889:
            {
                return 64;
            }
            case 890:
            {
                return 32;
            }
            case 891:
            {
                return 16;
            }
            case 892:
            {
                return 8;
            }
            case 893:
            {
                return 4;
            }
            case 894:
            {
                return 2;
            }
            case 895:
            {
                return 1;
            }
            // This run matches 240 to 255 except that 949 is not listed, so the run never returns
            // 1024 and 949 throws.
            case 944:
            {
                return 32768;
            }
            case 945:
            {
                return 16384;
            }
            case 946:
            {
                return 8192;
            }
            case 947:
            {
                return 4096;
            }
            case 948:
            {
                return 2048;
            }
            case 950:
            {
                return 512;
            }
            case 951:
            {
                return 256;
            }
            case 952:
            {
                return 128;
            }
            case 953:
            {
                return 64;
            }
            case 954:
            {
                return 32;
            }
            case 955:
            {
                return 16;
            }
            case 956:
            {
                return 8;
            }
            case 957:
            {
                return 4;
            }
            case 958:
            {
                return 2;
            }
            case 959:
            {
                return 1;
            }
            // The identifiers 1340 to 1343 form a four-value run that gives 8 down to 1.
            case 1340:
            {
                return 8;
            }
            case 1341:
            {
                return 4;
            }
            case 1342:
            {
                return 2;
            }
            case 1343:
            {
                return 1;
            }
            // The identifiers 1980 to 1983 follow the same four-value pattern, giving 8 down to 1.
            case 1980:
            {
                return 8;
            }
            case 1981:
            {
                return 4;
            }
            case 1982:
            {
                return 2;
            }
            case 1983:
            {
                return 1;
            }
            // Any identifier that is not listed ends here, including values between runs such as
            // 0, 128 or 960, and the exception is thrown without a custom message.
            default:
            {
                throw new InvalidOperationException();
            }
        }
    }
};
