internal sealed partial class ConstantTable
{
    #region Nested Types

    internal class Limits
    {
        #region Constants

        /// <summary>
        /// SentinelJ through SentinelP are seven distinct values counting down by one from
        /// long.MaxValue - 999 to long.MaxValue - 1005, so all sit just below the top of the long
        /// range.
        /// </summary>
        public const long SentinelJ = long.MaxValue - 999L;
        public const long SentinelK = long.MaxValue - 1000L;
        public const long SentinelL = long.MaxValue - 1001L;
        public const long SentinelM = long.MaxValue - 1002L;
        public const long SentinelN = long.MaxValue - 1003L;
        public const long SentinelO = long.MaxValue - 1004L;
        public const long SentinelP = long.MaxValue - 1005L;
        /// <summary>
        /// SentinelQ breaks that pattern and is an ordinary positive value far below the others.
        /// </summary>
        public const long SentinelQ = 269025310L;

        #endregion
    }

    #endregion
}
