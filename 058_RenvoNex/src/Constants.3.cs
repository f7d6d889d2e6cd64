internal sealed partial class Constants {
    /// <summary>
    /// Seven long sentinels sit just below long.MaxValue, each exactly one less than the one
    /// before, from SentinelOne down to SentinelSeven; HashSeed is a separate, much smaller
    /// constant.
    /// </summary>
    internal class LongLimits
    {
        public const long SentinelOne = 9223372036854774808;
        public const long SentinelTwo = 9223372036854774807;
        public const long SentinelThree = 9223372036854774806;
        public const long SentinelFour = 9223372036854774805;
        public const long SentinelFive = 9223372036854774804;
        public const long SentinelSix = 9223372036854774803;
        public const long SentinelSeven = 9223372036854774802;
        public const long HashSeed = 269025310;
    }
}
