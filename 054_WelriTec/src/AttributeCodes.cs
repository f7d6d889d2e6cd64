/// <summary>
/// Groups integer constants, each named after its own value, so callers can refer to these codes by
/// name. The values are not contiguous, nothing here gives them a meaning, and the class carries
/// only constants.
/// </summary>
internal class AttributeCodes
{
    internal const int Code320 = 320;
    internal const int Code321 = 321;
    internal const int Code322 = 322;
    internal const int Code323 = 323;
    internal const int Code327 = 327;
    internal const int Code328 = 328;
    internal const int Code329 = 329;
    internal const int Code330 = 330;
    internal const int Code331 = 331;
    internal const int Code332 = 332;
    internal const int Code333 = 333;
    internal const int Code334 = 334;
    internal const int Code339 = 339;
    internal const int Code340 = 340;
    internal const int Code508 = 508;
    internal const int Code1024 = 1024;
    internal const int Code1151 = 1151;
    internal const int Code1271 = 1271;
    internal const int Code1272 = 1272;
    internal const int Code1273 = 1273;
    internal const int Code1276 = 1276;
    internal const int Code1277 = 1277;
    internal const int Code1278 = 1278;
    internal const int Code1279 = 1279;

    /// <summary>
    /// Private, so no instance can be made; the constants are reached through the type name.
    /// </summary>
    private AttributeCodes()
    {
    }
}
